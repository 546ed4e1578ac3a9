/*
 * Shows one selectable avatar icon. Set stores the definition, subscribes to sprite-ready events
 * and requests the icon sprite. The handler assigns the sprite when the matching id arrives and
 * then unsubscribes. A click publishes the definition's id.
 */
using UnityEngine;
using UnityEngine.UI;
using DalleMex.Common;
using DalleMex.Game;
using TMPro;

namespace DalleMex.Presentation
{
    public class AvatarIcon : Behaviour
    {
        public struct OnClickedEvent : IEvent
        {
            public int IconId;
        }

        public Image Icon;
        PlayerIconDefData _def;
        public void Set(PlayerIconDefData def)
        {
            _def = def;
            EventAggregator.Register<OnSpriteReadyEvent>(OnSpriteReady);
            AssetModel.RequestSprite(_def.icon);
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();
            EventAggregator.Unregister<OnSpriteReadyEvent>(OnSpriteReady);
        }

        private void OnSpriteReady(OnSpriteReadyEvent evt)
        {
            // Ready events for other sprites are ignored; the subscription stays until the
            // matching sprite arrives or events are unregistered.
            if (evt.Id == _def.icon)
            {
                Icon.sprite = evt.Sprite;
                EventAggregator.Unregister<OnSpriteReadyEvent>(OnSpriteReady);
            }
        }

        public void OnClicked()
        {
            EventAggregator.Trigger(new OnClickedEvent() { IconId = _def.id });
        }
    }
}
