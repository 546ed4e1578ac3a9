/*
 * Lets the player page through a list of emblem definitions, showing the chosen sprite in its own
 * Icon and copying it onto a separate target Image, with an "n / total" page label. SetData must
 * be called before the next and previous handlers, which wrap around the list.
 */
using System.Collections.Generic;
using DalleMex.Game;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DalleMex.Presentation
{
	public class EmblemPartBehaviour : Behaviour
	{
		private int _currentID;

		private List<GuildEmblemDefData> _data;
		
		private Image _targetIcon;
		
		public Image Icon;
		public TextMeshProUGUI PageText;

		public void SetData(List<GuildEmblemDefData> data, Image targetIcon)
		{
			_data = data;

			// -1 marks an empty list; Refresh then leaves both images as they were and the page
			// text empty.
			_currentID = _data.Count > 0 ? 0 : -1;
			
			PageText.text = string.Empty;

			_targetIcon = targetIcon;
			
			Refresh();
		}

		private void Refresh()
		{
			if (_currentID != -1)
			{
				Icon.sprite = AssetModel.GetSprite(_data[_currentID].asset);
				
				_targetIcon.sprite = Icon.sprite; //target icon == part of main emblem, we must set new sprite
			
				PageText.text = (_currentID + 1) + " / " + _data.Count;
			}
		}

		public void OnNextClicked()
		{
			if (_currentID < _data.Count - 1) //switch between number of sprites
			{
				_currentID++;
			}
			else
			{
				// Wraps from the last entry back to 0, e.g. with 3 entries index 2 becomes 0; on
				// an empty list the index stays -1.
				_currentID = _data.Count > 0 ? 0 : -1;
			}
			
			Refresh();
		}

		public void OnPrevClicked()
		{
			if (_currentID > 0) //switch between number of sprites
			{
				_currentID--;
			}
			else
			{
				_currentID = _data.Count - 1;
			}
			
			Refresh();
		}

		public int GetId()
		{
			return _data[_currentID].id;
		}
	}
}
