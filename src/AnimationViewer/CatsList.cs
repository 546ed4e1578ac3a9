/*
 * At Start, creates one CatButton for each prefab in CatsPool.CatPrefabs, labelled with the
 * prefab's name, and then puts the buttons in alphabetical order. Clicking a button asks
 * SlotSelector to show that cat in the selected slot with no weapons and without mind control.
 */
using System.Collections.Generic;
using DalleMex.Presentation;
using UnityEngine;
// ReSharper disable once CheckNamespace

namespace DalleMex.AnimationViewer
{
    public class CatsList : MonoBehaviour
    {
        public CatsPool CatsPool;
        public CatButton CatButtonPrefab;
        public RectTransform CatButtonsContainer;

        public SlotSelector SlotSelector;
		
        private void Start()
        {
            foreach (UnitAnimator unitAnimator in CatsPool.CatPrefabs)
            {
                CatButton catButton = Instantiate(CatButtonPrefab, CatButtonsContainer);
                catButton.SetData(unitAnimator.name);
                catButton.SignalClicked.Add(OnButtonClicked);
            }
            SortChildrenByName();
        }

        private void OnButtonClicked(string catId)
        {
            // The null weapon ids and the false flag show the cat with no weapons.
            SlotSelector.ShowHero(catId, null, null, false);
        }
        
        private void SortChildrenByName()
        {
            List<Transform> children = new List<Transform>();
            // Children are collected from back to front and detached from the container.
            // Reattaching them in sorted order then rebuilds the sibling order, because each
            // reattached transform becomes the last child.
            for (int i = CatButtonsContainer.transform.childCount - 1; i >= 0; i--)
            {
                Transform child = CatButtonsContainer.transform.GetChild(i);
                children.Add(child);
                child.parent = null;
            }
            // CompareTo is culture-sensitive. For example, Tom, Bob and Ann end up in the order
            // Ann, Bob, Tom.
            children.Sort((t1, t2) => t1.name.CompareTo(t2.name));
            foreach (Transform child in children)
            {
                child.parent = CatButtonsContainer.transform;
            }
        }
    }
}
