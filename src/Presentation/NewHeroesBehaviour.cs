/*
 * Popup that decides which received heroes get the one-by-one reveal. On activation it stores the
 * summon type and count flag, hides the currency display and builds a grouped list. A lone hero is
 * always shown; otherwise only heroes whose definition id is in the new list are kept, one per
 * definition. A non-empty list is handed to the reveal panel, while an empty one closes this popup
 * and opens the summary with every hero.
 */
using DalleMex.Common;
using DalleMex.Game;
using System.Collections.Generic;

namespace DalleMex.Presentation
{
    public class NewHeroesBehaviour : PopupBehaviour<NewHeroesBehaviour.OpenProperties>
    {
        public HeroReceivedBehaviour HeroReceivedBehaviour;
        private SummonType _summonType;
        private bool _showCount;

        public class OpenProperties : PopupProperties
        {
            public List<IHeroDataReadOnly> Heroes;
            public List<int> NewHeroes;
            public SummonType SummonType;
            public bool ShowCount;
        }

        public override void OnGameContextReady()
        {
            base.OnGameContextReady();
            PopupId = Popup.NewHeroes;
            // The reveal panel starts hidden; ActivateWith turns it on.
            HeroReceivedBehaviour.gameObject.SetActive(false);
        }

        protected override void OnActivateStarted(OpenProperties properties)
        {
            base.OnActivateStarted(properties);

            _summonType = properties.SummonType;
            _showCount = properties.ShowCount;
            ShowNoCurrencies();
            // The handler is called directly with an event built from the open properties, rather
            // than waiting for a published event.
            OnHeroesAdded(new HeroModel.OnHeroesAddedEvent() { Heroes = properties.Heroes, NewHeroes = properties.NewHeroes});
        }

        private void OnHeroesAdded(HeroModel.OnHeroesAddedEvent evt)
        {
            if (!IsActive)
                return;
            Dictionary<int, bool> dict = new Dictionary<int, bool>();
            var groupedList = new List<IHeroDataReadOnly>();
            if (evt.Heroes.Count == 1)
            {
                IHeroDataReadOnly data = evt.Heroes[0];
                groupedList.Add(data);
            }
            else
            {
                foreach (IHeroDataReadOnly data in evt.Heroes)
                {
                    // Example: definition ids 5, 7, 5, 9 with new ids 5 and 9 give a grouped list
                    // of the first 5 and the 9.
                    if (evt.NewHeroes.Contains(data.def_id) && !dict.ContainsKey(data.def_id))
                    {
                        dict.Add(data.def_id, true);
                        groupedList.Add(data);
                    }
                }
            }
                

            if (groupedList.Count > 0)
            {
                HeroReceivedBehaviour.ActivateWith(evt.Heroes, groupedList, _summonType, _showCount, PopupId);
            }
            else
            {
                IsInteractable = true;
                OnCloseButtonClicked();
                PopupModel.OpenPopup<SummaryBehaviour.OpenProperties>(Popup.SummaryHeroes, new SummaryBehaviour.OpenProperties() { Heroes = evt.Heroes, SummonType = _summonType, ParentPopup = PopupId });
            }
            
        }

        public void OnClaimClicked()
        {
            HeroReceivedBehaviour.Deactivate();
        }
    }
}
