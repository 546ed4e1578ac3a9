/*
 * Represents one cat entry in the viewer list. SetData stores the id, uses it as both the
 * GameObject name and the label, and loads the icon sprite. OnClicked sends the stored id to every
 * listener on SignalClicked.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
// ReSharper disable once CheckNamespace

namespace DalleMex.AnimationViewer
{
    public class CatButton : MonoBehaviour
    {
        public Image Icon;
        public TextMeshProUGUI Text;

        public Signal<string> SignalClicked = new Signal<string>();

        private string _catId;

        // Use this for initialization
        private void Start()
        {
		
        }

        public void SetData(string catId)
        {
            _catId = catId;
            // The object is named after the id so that CatsList can sort the buttons
            // alphabetically.
            gameObject.name = _catId;
            Text.text = _catId;

            UpdateIcon();
        }

        private void UpdateIcon()
        {
            // The icon path is the id followed by HeroIcon. If no sprite is found at that path,
            // Resources.Load returns null and Icon.sprite is cleared.
            string path = _catId + "HeroIcon";
            var icon =  Resources.Load<Sprite>(path);
            Icon.sprite = icon;
        }

        public void OnClicked()
        {
            // Before SetData runs, this dispatches null.
            SignalClicked.Dispatch(_catId);
        }
    }
}
