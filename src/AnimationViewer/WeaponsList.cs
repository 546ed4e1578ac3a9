/*
 * At Start, creates one WeaponButton for each prefab in WeaponsPool.WeaponViewPrefabs, named after
 * the prefab, and then sorts the buttons alphabetically. Clicking a button equips that weapon on
 * whichever hero slot SlotSelector has selected at the moment of the click.
 */
using System.Collections.Generic;
using DalleMex.Presentation;
using UnityEngine;
// ReSharper disable once CheckNamespace

namespace DalleMex.AnimationViewer
{


    public class WeaponsList : MonoBehaviour
    {
        public WeaponViewPool WeaponsPool;
        public WeaponButton WeaponButtonPrefab;
        public RectTransform WeaponButtonsContainer;

        public SlotSelector SlotSelector;
        
        private void Start()
        {
            foreach (WeaponView weaponView in WeaponsPool.WeaponViewPrefabs)
            {
                WeaponButton weaponButton = Instantiate(WeaponButtonPrefab, WeaponButtonsContainer);
                weaponButton.SetData(weaponView.name);
                weaponButton.SignalClicked.Add(OnButtonClicked);
            }
            SortChildrenByName();
        }

        private void OnButtonClicked(string weaponId)
        {
            // The slot is read at click time, so a weapon always goes to the currently selected
            // hero.
            SlotSelector.SelectedHeroUiContainer.EquipWeapon(weaponId, null);
        }
        private void SortChildrenByName()
        {
            List<Transform> children = new List<Transform>();
            // Collects the buttons from back to front and detaches them. Reattaching them in
            // sorted order appends each one as the last sibling, which rebuilds the order.
            for (int i = WeaponButtonsContainer.transform.childCount - 1; i >= 0; i--)
            {
                Transform child = WeaponButtonsContainer.transform.GetChild(i);
                children.Add(child);
                child.parent = null;
            }
            // Compares names with culture-sensitive ordering. For example, Sword, Axe and Bow
            // become Axe, Bow, Sword.
            children.Sort((t1, t2) => t1.name.CompareTo(t2.name));
            foreach (Transform child in children)
            {
                child.parent = WeaponButtonsContainer.transform;
            }
        }
    }
}
