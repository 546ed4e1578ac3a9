/*
 * Holds the hero slot that the viewer's panels act on. At Start it selects the first container and
 * gives every container the shared cat and weapon pools. Clicking a slot or showing a hero
 * dispatches SignalSlotClicked, which ScalePanel uses to bring its slider back in line.
 */
using System.Collections.Generic;
using DalleMex.Presentation;
using UnityEngine;
// ReSharper disable once CheckNamespace

namespace DalleMex.AnimationViewer
{
    public class SlotSelector : MonoBehaviour
    {
        public List<HeroUIContainer> HeroUiContainers;
        
        public CatsPool CatsPool;

        public WeaponViewPool WeaponViewPool;

        [HideInInspector]
        public HeroUIContainer SelectedHeroUiContainer;
		
        public readonly Signal<HeroUIContainer> SignalSlotClicked = new Signal<HeroUIContainer>();
		
        // Use this for initialization
        private void Start()
        {
            // Throws if HeroUiContainers is empty. The first slot stays the target until a slot is
            // clicked.
            SelectedHeroUiContainer = HeroUiContainers[0];
            foreach (HeroUIContainer heroUiContainer in HeroUiContainers)
            {
                heroUiContainer.CatsPool = CatsPool;
                heroUiContainer.WeaponViewPool = WeaponViewPool;
            }
        }

        public void OnSlotClicked(HeroUIContainer heroUiContainer)
        {
            SelectedHeroUiContainer = heroUiContainer;
            SignalSlotClicked.Dispatch(heroUiContainer);
        }

        public void ShowHero(string heroId, string weaponId, string weaponBackId, bool isMindcontrolled)
        {
            SelectedHeroUiContainer.ShowHero(heroId, weaponId, weaponBackId, isMindcontrolled);
            // Dispatched even though the selection did not change, so that listeners refresh from
            // the newly shown hero.
            SignalSlotClicked.Dispatch(SelectedHeroUiContainer);
        }
    }
}
