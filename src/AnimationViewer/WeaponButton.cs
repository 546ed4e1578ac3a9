/*
 * Represents one weapon entry in the viewer list. SetData stores the id, uses it as the object
 * name and the label, and loads its icon. OnClicked sends the stored id through SignalClicked.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
// ReSharper disable once CheckNamespace

namespace DalleMex.AnimationViewer
{
    public class WeaponButton : MonoBehaviour
    {
        public Image Icon;
        public TextMeshProUGUI Text;

        public Signal<string> SignalClicked = new Signal<string>();

        private string _weaponId;

        // Use this for initialization
        private void Start()
        {
		
        }

        public void SetData(string weaponId)
        {
            _weaponId = weaponId;
            // The object is named after the id so that WeaponsList can sort the buttons
            // alphabetically.
            gameObject.name = _weaponId;
            Text.text = _weaponId;

            UpdateIcon();
        }

        private void UpdateIcon()
        {
            // The sprite path is the weapon id followed by Icon. If no sprite is found,
            // Icon.sprite becomes null.
            string path = _weaponId + "Icon";
            var icon =  Resources.Load<Sprite>(path);
            Icon.sprite = icon;
        }

        public void OnClicked()
        {
            SignalClicked.Dispatch(_weaponId);
        }
    }
}
