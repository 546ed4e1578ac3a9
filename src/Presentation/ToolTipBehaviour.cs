/*
 * Tooltip view with an icon, name, type and description fields; Hide and Show only toggle its
 * GameObject.
 */
using TMPro;
using UnityEngine.UI;
using DalleMex.Common;

namespace DalleMex.Presentation
{
	public class ToolTipBehaviour : Behaviour
	{
		public Image Icon;
		public TextMeshProUGUI NameText;
		public TextMeshProUGUI TypeText;
		public TextMeshProUGUI DescriptionText;

		public void Hide()
		{
			gameObject.SetActive(false);
		}

		public void Show()
		{
			gameObject.SetActive(true);
		}
	}
}
