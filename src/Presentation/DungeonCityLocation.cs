/*
 * Adds dungeon state to a city location: it locks while no dungeon element is active, and
 * otherwise unlocks and shows the current element's icon. When the icon sprite is not loaded yet,
 * it waits for the sprite-ready event with a matching id and then stops listening.
 */
using DalleMex.Common;
using DalleMex.Game;
using static DalleMex.Game.DungeonModel;
using UnityEngine;
using UnityEngine.UI;

namespace DalleMex.Presentation
{
	public class DungeonCityLocation : CityLocation
	{
		public Image ElementIcon;

		private string _elementIconId;

		public override void OnGameContextReady()
		{
			base.OnGameContextReady();
			// Runs after the base level check, so the dungeon's Lock or Unlock is applied last.
			HandleDungeonElement(GameContext.DungeonModelReadOnly.CurrentElement);
		}

		protected override void RegisterEvents()
		{
			base.RegisterEvents();
		 
			EventAggregatorGame.Register<ElementChangedEvent>(OnDungeonElementChanged, HandlerPriority.DEFAULT);
		}

		protected override void UnregisterEvents()
		{
			base.UnregisterEvents();
			EventAggregatorGame.Unregister<ElementChangedEvent>(OnDungeonElementChanged);
		}

		private void OnDungeonElementChanged(ElementChangedEvent evt)
		{
			HandleDungeonElement(evt.NewElement);
		}

		private void HandleDungeonElement(ElementType elementType)
		{
			if (elementType == ElementType.None)
			{
				Lock("No dungeon active now");
			}
			else
			{
				Unlock();
				OnDungeonElementChanged(elementType);
			}
		}

		private void OnDungeonElementChanged(ElementType elementType)
		{
			// The id is stored so OnSpriteReady can match the loaded sprite; if the element
			// changes before it loads, an older sprite no longer matches and is ignored.
			_elementIconId = HeroDefModel.GetElementIconId(elementType, ElementIconType.Full);
		 
			var elementSprite = AssetModel.GetSprite(_elementIconId);
			if (elementSprite != null)
			{
				ElementIcon.sprite = elementSprite;
			}
			else
			{
				EventAggregator.Register<OnSpriteReadyEvent>(OnSpriteReady, HandlerPriority.DEFAULT);
			}
		}
		
		private void OnSpriteReady(OnSpriteReadyEvent evt)
		{
			// Events for other ids are skipped; the handler is only removed after the wanted
			// sprite arrives.
			if (_elementIconId == evt.Id)
			{
				ElementIcon.sprite = evt.Sprite;

				EventAggregator.Unregister<OnSpriteReadyEvent>(OnSpriteReady);
			}
		}
	}
}
