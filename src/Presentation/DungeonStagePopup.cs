/*
 * The stage detail popup. SetData shows the caption, an optional HP bar and the boss icon. Battle
 * requests one normal run. Fast opens BattleCountPopup, which calls back OnFastCountChosen. Both
 * record the run count and fast flag in fields, then open squad selection. When a squad is chosen,
 * the popup closes and calls DungeonBehaviour.StartFight with the stored count.
 */
using DalleMex.Common;
using DalleMex.Game;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DalleMex.Presentation
{
    public class DungeonStagePopup : Behaviour
    {
        public DungeonBehaviour DungeonBehaviour;
        public TextMeshProUGUI Caption;
        public Slider HpSlider;
        public TextMeshProUGUI HpText;
        public Image BossHeroIcon;
        public TextMeshProUGUI BossPowerText;
        public PriceButtonElement BattleButton;
        public PriceButtonElement FastButton;

        /// <summary>
        /// Created once and reused for every squad request, which is why RequestSquad clears its
        /// signals before each opening.
        /// </summary>
        private SquadSelectionBehaviour.ShowSquadSelectionProperties _squadSelectionProperties;
        private DungeonStageData _dungeonStageData;

        /// <summary>
        /// Set by the button handlers and read later in OnSquadSelectionSquadChosen, after the
        /// squad popup returns.
        /// </summary>
        private int _fightCount;
        private bool _fastRun;

        public override void OnGameContextReady()
        {
            base.OnGameContextReady();

            _squadSelectionProperties = new SquadSelectionBehaviour.ShowSquadSelectionProperties
            {
                SignalClosed = new Signal(),
                SignalSquadChosen = new Signal<SquadSlotData[], bool>()
            };
        }

        public void SetData(DungeonStageData data)
        {
            _dungeonStageData = data;
            Caption.text = data.Caption;

            HpSlider.gameObject.SetActive(data.ShowHpSlider);
            HpText.text = data.Hp;
            HpText.gameObject.SetActive(data.ShowHpSlider);
            HpSlider.gameObject.SetActive(data.ShowHpSlider);

            // HpRelative is applied only when the slider is shown.
            if (data.ShowHpSlider)
            {
                HpSlider.value = data.HpRelative;
            }

            BossHeroIcon.sprite = data.Icon;
        }

        public void OnFastClicked()
        {
            DungeonBehaviour.BattleCountPopup.gameObject.SetActive(true);
        }

        public void OnFastCountChosen(int count)
        {
            _fightCount = count;
            _fastRun = true;

            RequestSquad();
        }

        public void OnBattleClicked()
        {
            _fightCount = 1;
            _fastRun = false;

            RequestSquad();
        }

        private void RequestSquad()
        {
            // Old handlers are removed before the one-shot ones are added, so a selection left
            // open earlier cannot also fire this request's handlers.
            _squadSelectionProperties.SignalClosed.RemoveAll();
            _squadSelectionProperties.SignalSquadChosen.RemoveAll();
            _squadSelectionProperties.ReportChangeOnClose = false;
            // The skip toggle is hidden on fast runs because their skip value is overridden when
            // the squad is chosen.
            _squadSelectionProperties.ShowSkipToggle = !_fastRun;
            _squadSelectionProperties.ShowWarningText = false;
            _squadSelectionProperties.ShowFightText = true;
            _squadSelectionProperties.SignalClosed.AddOnce(OnSquadSelectionClosed);
            _squadSelectionProperties.SignalSquadChosen.AddOnce(OnSquadSelectionSquadChosen);
            _squadSelectionProperties.Squad = GameContext.DungeonModelReadOnly.Squad;
            PresentationContext.PopupModel.OpenPopup<SquadSelectionBehaviour.ShowSquadSelectionProperties>(Popup.SquadSelection, _squadSelectionProperties);
        }

        private void OnSquadSelectionClosed()
        {
        }

        private void OnSquadSelectionSquadChosen(SquadSlotData[] squadSlotsData, bool skip)
        {
            // With skip forced on, StartFight takes its skip branch. That branch shows the full
            // victory or defeat popup for one chosen run, not the count-only fast popups.
            if (_fastRun)
            {
                skip = true;
            }

            // The popup closes before the fight starts, since a single run hides the whole dungeon
            // screen.
            OnCloseClicked();
                       
            DungeonBehaviour.StartFight(squadSlotsData, _dungeonStageData.DefinitionId, skip, _fightCount);
        }

        public void OnCloseClicked()
        {
            gameObject.SetActive(false);
        }
    }
}
