/*
 * Presents one tower stage before a fight: caption, power, the enemy heroes in their squad
 * positions, and the battle price with a currencies panel. Pressing battle opens squad selection
 * with reused properties. Once a squad is chosen, the popup closes and asks TowerBehaviour to
 * start the fight for this stage. OnGameContextReady must run before a battle click, since it
 * creates those properties and their signals.
 */
using System.Collections.Generic;
using DalleMex.Common;
using DalleMex.FightCore;
using DalleMex.Game;
using DalleMex.Presentation;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DalleMex.Presentation
{
    public class TowerStagePopup : Behaviour
    {
        public TowerBehaviour TowerBehaviour;
        public TextMeshProUGUI Caption;
        public TextMeshProUGUI PowerText;
        public PriceButtonElement BattleButton;
        public List<HeroIcon> SquadIcons;
        public Image LeaderAuraImage;

        private SquadSelectionBehaviour.ShowSquadSelectionProperties _squadSelectionProperties;
        private TowerStageData _stageData;

        public override void OnGameContextReady()
        {
            base.OnGameContextReady();
            _squadSelectionProperties = new SquadSelectionBehaviour.ShowSquadSelectionProperties
            {
                SignalClosed = new Signal(),
                SignalSquadChosen = new Signal<SquadSlotData[], bool>()
            };
            // The battle price is fixed at one unit of currency id 15, the same price SetData
            // shows in the currencies panel.
            BattleButton.DrawPrice(new Price
            {
                Amount = 1,
                Type = PriceType.Currencies,
                Id = 15
            });
        }

        public void SetData(TowerStageData data)
        {
            _stageData = data;
            Caption.text = data.Caption;
            PowerText.text = data.Power;

            foreach (var heroIcon in SquadIcons)
            {
                // Every icon is cleared first, so positions with no enemy stay empty.
                heroIcon.SetHeroData(null, Popup.None);
                heroIcon.HideLevelPanel();
                heroIcon.HidePlus();
            }

            // HeroDatas and UnitDatas are read in parallel by index, and each unit's
            // SquadPositionIndex must fall inside SquadIcons. Example: a hero whose unit has
            // position 2 appears on the third icon.
            for (int i = 0; i < _stageData.Enemy.HeroDatas.Count; i++)
            {
                var heroDataReadOnly = _stageData.Enemy.HeroDatas[i];
                var unitData = _stageData.Enemy.UnitDatas[i];
                var squadPositionIndex = unitData.SquadPositionIndex;
                SquadIcons[squadPositionIndex].SetHeroData(heroDataReadOnly, Popup.None);
            }

            ShowCurrenciesFromPrice(new Price
            {
                Amount = 1,
                Type = PriceType.Currencies,
                Id = 15
            });
        }

        public void OnBattleClicked()
        {
            RequestSquad();
        }

        private void RequestSquad()
        {
            // Listeners from an earlier request are removed before AddOnce, so each handler runs
            // at most once per opening.
            _squadSelectionProperties.SignalClosed.RemoveAll();
            _squadSelectionProperties.SignalSquadChosen.RemoveAll();
            _squadSelectionProperties.ReportChangeOnClose = false;
            _squadSelectionProperties.ShowSkipToggle = true;
            _squadSelectionProperties.ShowWarningText = false;
            _squadSelectionProperties.ShowFightText = true;
            _squadSelectionProperties.SignalClosed.AddOnce(OnSquadSelectionClosed);
            _squadSelectionProperties.SignalSquadChosen.AddOnce(OnSquadSelectionSquadChosen);
            _squadSelectionProperties.AvailableHeroes = GameContext.HeroModelReadOnly.PlayerHeroesReadOnly;
            // Selection starts from the player's heroes and the squad held by the tower model.
            _squadSelectionProperties.Squad = GameContext.TowerModelReadOnly.Squad;
            PresentationContext.PopupModel.OpenPopup(Popup.SquadSelection, _squadSelectionProperties);
        }

        private void OnSquadSelectionClosed()
        {
        }

        private void OnSquadSelectionSquadChosen(SquadSlotData[] squadSlotsData, bool skip)
        {
            // The popup closes before the fight starts, which also reverts the currencies panel.
            OnCloseClicked();
            TowerBehaviour.StartFight(squadSlotsData, _stageData.DefinitionId, skip);
        }

        private void ShowCurrenciesFromPrice(Price price)
        {
            List<GameCurrency> gameCurrencies = new List<GameCurrency>();
            // The price id is cast straight to a GameCurrency, so it must be a currency id.
            gameCurrencies.Add((GameCurrency)price.Id);
            Context.PanelModel.OpenPanel(Panel.CurrenciesUI,
                new CurrenciesPanel.CurrenciesPanelProperties
                {
                    Currencies = gameCurrencies,
                    Behaviour = this,
                    ChildAlignment = TextAnchor.UpperCenter
                });
        }

        public void OnCloseClicked()
        {
            // The revert event names this behaviour, matching the panel opened with Behaviour set
            // to this.
            EventAggregator.Trigger(new CurrenciesPanel.OnRevertCurrenciesEvent {Behaviour = this});
            gameObject.SetActive(false);
        }
    }
}
