/*
 * A sprite-based fight background that reports its half width once its sprite is known. Init first
 * registers for OnSpriteReadyEvent and then tries to fetch the sprite at once. Whichever path
 * supplies the sprite calls SetSprite, which stops listening, stores half of the sprite's unscaled
 * bounds width and dispatches OnHalfWidthCalculated.
 */
using DalleMex.Common;
using UnityEngine;

namespace DalleMex.Presentation
{
    public class FightBackground : Behaviour
    {
        public readonly Signal<FightBackground> OnHalfWidthCalculated = new Signal<FightBackground>();

        internal float HalfWidth;

        private SpriteRenderer _spriteRenderer;
        private string _spriteId;

        private void Awake()
        {
            _spriteRenderer = GetComponent<SpriteRenderer>();
        }

        public void Init(string spriteId)
        {
            _spriteId = spriteId;
            EventAggregator.Register<OnSpriteReadyEvent>(OnSpriteReady);
            
            Sprite sprite = AssetModel.GetSpriteBlocking(_spriteId);
            if (sprite != null)
            {
                SetSprite(sprite);
            }
        }

        private void SetSprite(Sprite sprite)
        {
            _spriteRenderer.sprite = sprite;
            EventAggregator.Unregister<OnSpriteReadyEvent>(OnSpriteReady);
            
            // Bounds are in the sprite's own units and ignore transform scale; a sprite 20 units
            // wide gives a HalfWidth of 10.
            float unscaledSpriteWidth = sprite.bounds.size.x;
            HalfWidth = unscaledSpriteWidth * 0.5f;
            OnHalfWidthCalculated.Dispatch(this);
        }

        private void OnSpriteReady(OnSpriteReadyEvent evt)
        {
            if (evt.Id == _spriteId)
            {
                SetSprite(evt.Sprite);
            }
        }
    }
}
