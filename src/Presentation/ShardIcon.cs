/*
 * Displays one shard: its sprite, element frame and background, profession badge, stars, its
 * amount as a fraction of the summon amount, and a progress fill. SetShardData fills these from
 * the shard, then lets the hero or weapon definition that the shard targets override them. It then
 * requests the main sprite, which OnSpriteReady applies when the matching event arrives.
 * _requestedSprite links the request to that event, and the pool hook clears it together with the
 * data.
 */
using DalleMex.Common;
using DalleMex.Game;
using DalleMex.Pooler;
using Shared.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DalleMex.Presentation
{
    public class ShardIcon : Behaviour, IPoolState
    {
        public TextMeshProUGUI Amount;

        public Image Icon;
        public Image ProgressImage;
        public Image ElementImage;
        public Image FrameImage;
        public Image ProffesionImage;
        public StarsBehaviour Stars;

        public Image NotificationIcon;

        private IShardDataReadOnly _shardData;
        /// <summary>
        /// Id of the main sprite still being awaited. It becomes null once the sprite is applied or
        /// the icon is returned.
        /// </summary>
        private string _requestedSprite;
        
        public Popup ParentPopup { get; private set; }
        
        public void SetShardData(IShardDataReadOnly shardData, Popup parentPopup)
        {
            _shardData = shardData;
            ParentPopup = parentPopup;
            
            // Empty data only clears the amount text and the sprite.
            if (shardData == null || shardData.IsEmpty())
            {
                Amount.text = string.Empty;
                Icon.sprite = null;
            }
            else
            {
                RefreshAmount();
                HideNotification();

                // The sprite is cleared and hidden first, so a pooled icon does not show the
                // previous shard's image while the new one loads.
                Icon.sprite = null;
                Icon.gameObject.SetActive(false);

                // Starts as the shard's own sprite. A hero or weapon definition found below
                // replaces it.
                _requestedSprite = shardData.Sprite;
                
                SetStars(shardData.Stars);
                if (!string.IsNullOrEmpty(shardData.Element))
                {
                    SetElementIcon(shardData.Element.ToEnum<ElementType>());
                }
                else
                {
                    // Without an element, both the element background and the frame are hidden.
                    ElementImage.sprite = null;
                    ElementImage.gameObject.SetActive(false);
                    FrameImage.gameObject.SetActive(false);
                }
                if (!string.IsNullOrEmpty(shardData.Profession))
                {
                    SetProfessionIcon(shardData.Profession.ToEnum<ProfessionType>());
                }
                else
                {
                    ProffesionImage.sprite = null;
                    ProffesionImage.gameObject.SetActive(false);
                }

                if (shardData.ShardType == ShardType.Hero && !string.IsNullOrEmpty(shardData.TargetId))
                {
                    // For a hero shard, the hero definition's icon, profession and element replace
                    // the values set above. If no definition is found, the shard's own values
                    // stay.
                    var heroDef = GameContext.DefinitionsModel.HeroDefModel.GetDefinition(shardData.TargetId);
                    if (heroDef != null)
                    {
                        _requestedSprite = heroDef.icon;
                        SetProfessionIcon(heroDef.profession.ToEnum<ProfessionType>());
                        SetElementIcon(heroDef.element.ToEnum<ElementType>());
                    }
                }
                
                if (shardData.ShardType == ShardType.Weapon && !string.IsNullOrEmpty(shardData.TargetId))
                {
                    var weaponDef = GameContext.DefinitionsModel.WeaponsDefModel.GetDefinition(shardData.TargetId);
                    if (weaponDef != null)
                    {
                        _requestedSprite = weaponDef.icon;
                    }
                }

                // With nothing to request, the icon stays hidden. Otherwise it is shown before the
                // sprite arrives, and OnSpriteReady fills it in.
                if (!string.IsNullOrEmpty(_requestedSprite))
                {
                    Icon.gameObject.SetActive(true);
                    AssetModel.RequestSprite(_requestedSprite);
                }
                else
                {
                    Icon.gameObject.SetActive(false);
                }
            }
        }

        private void SetProfessionIcon(ProfessionType professionType)
        {
            ProffesionImage.sprite = AssetModel.GetSprite(HeroDefModel.GetProfessionIconId(professionType));
            ProffesionImage.gameObject.SetActive(true);
        }

        private void SetElementIcon(ElementType elementType)
        {
            // The enum is turned back into its name to look up the element definition. Its frame
            // and background sprites are fetched at once with GetSprite, not through the request
            // event.
            var element = elementType.ToString();
            var elementDef = DefinitionsModel.ElementDefModel.GetDefinition(element);
            FrameImage.gameObject.SetActive(true);
            FrameImage.sprite = AssetModel.GetSprite(elementDef.frame);
            ElementImage.gameObject.SetActive(true);
            ElementImage.sprite = AssetModel.GetSprite(elementDef.background);
        }

        private void SetStars(int amount)
        {
            Stars.ShowStars(amount);
        }

        public IShardDataReadOnly GetShardData()
        {
            return _shardData;
        }

        protected override void RegisterEvents()
        {
            base.RegisterEvents();
            EventAggregator.Register<OnSpriteReadyEvent>(OnSpriteReady, HandlerPriority.Low);
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();
            EventAggregator.Unregister<OnSpriteReadyEvent>(OnSpriteReady);
        }

        private void OnSpriteReady(OnSpriteReadyEvent evt)
        {
            // Clearing _requestedSprite after use means a repeated event for the same id is
            // ignored.
            if (!string.IsNullOrEmpty(_requestedSprite) && evt.Id == _requestedSprite)
            {
                Icon.sprite = evt.Sprite;
                Icon.gameObject.SetActive(true);
                _requestedSprite = null;
            }
        }

        public void OnClicked()
        {
            EventAggregator.Trigger(new OnClickedEvent
            {
                ShardIcon = this,
                ShardData = _shardData
            });
        }

        public void RefreshAmount()
        {
            Amount.text = _shardData.GetAmount() + "/" + _shardData.SummonAmount;
            // For example, 15 of 10 shows "15/10" and gives a progress of 1.5, which is clamped to
            // a full bar at 1.
            var progress = (float)_shardData.GetAmount() / _shardData.SummonAmount;
            if (progress > 1)
            {
                progress = 1;
            }

            ProgressImage.fillAmount = progress;
        }

        public void ShowNotification()
        {
            NotificationIcon.gameObject.SetActive(true);
        }

        public void HideNotification()
        {
            if (NotificationIcon != null)
            {
                NotificationIcon.gameObject.SetActive(false);
            }
        }

        public void HideAmount()
        {
            Amount.gameObject.SetActive(false);
        }

        public void OnAcquiredPooler()
        {
        }

        public void OnReturnedPooler()
        {
            _requestedSprite = null;
            _shardData = null;
        }

        public struct OnClickedEvent : IEvent
        {
            public ShardIcon ShardIcon;
            public IShardDataReadOnly ShardData;
        }
    }
}
