/*
 * Binds one boss health bar to a boss unit view. SetUnit fills the name and icon sprites from the
 * hero data, hands the view to UnitBar and subscribes to the unit's damage signal. Each damage
 * signal raises BossDamageReceivedEvent with the unit's relative HP and the loop set by
 * SetCoreLoop. Once current HP reaches zero, the slider stops listening.
 */
using DalleMex.Common;
using DalleMex.Game;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DalleMex.Presentation
{
    public class BossHpSlider : Behaviour
    {
        /// <summary>
        /// Raised once per damage hit; RelativeHp comes from the unit's stats, not from the
        /// signal's current and max arguments.
        /// </summary>
        public struct BossDamageReceivedEvent : IEvent
        {
            public CoreLoop CoreLoop;
            public float RelativeHp;
        }

        public TextMeshProUGUI NameText;
        public Image ProfessionIcon;
        public Image ElementIcon;
        public Image Icon;
        public Image IconFrame;
        public Image Bg;
        public UnitBar UnitBar;

        private UnitView _boss;
        private CoreLoop _coreLoop;

        public void SetCoreLoop(CoreLoop coreLoop)
        {
            _coreLoop = coreLoop;
        }

        public void SetUnit(UnitView boss)
        {
            _boss = boss;
            _boss.SignalDamageReceived.Add(OnBossDamageReceived);
            UnitBar.SetUnitView(boss, boss.IsLeftTeam);
            UnitBar.SetUnit(boss.Unit);
            IHeroDataReadOnly heroData = boss.GetHeroData();
            NameText.text = heroData.GetName();
            ProfessionIcon.sprite = AssetModel.GetSpriteBlocking(heroData.GetProfessionIcon());
            Icon.sprite = AssetModel.GetSpriteBlocking(heroData.GetIcon());
            ElementIcon.sprite = AssetModel.GetSpriteBlocking(heroData.GetElementIcon(ElementIconType.Full));
            // The frame and background sprite ids are built by joining fixed text with the hero's
            // element.
            IconFrame.sprite = AssetModel.GetSpriteBlocking("HeroIconFrame" + heroData.GetElement());
            Bg.sprite = AssetModel.GetSpriteBlocking(heroData.GetElement() + "BossLineBg");
        }

        private void RemoveUnit()
        {
            if (_boss != null)
            {
                _boss.SignalDamageReceived.Remove(OnBossDamageReceived);
            }
        }

        private void OnBossDamageReceived(double current, double max)
        {
            EventAggregator.Trigger(new BossDamageReceivedEvent
                { CoreLoop = _coreLoop, RelativeHp = (float)_boss.Unit.Stats.RelativeHp});
            
            // At zero or below the subscription is dropped, so no further events come from this
            // boss.
            if (current <= 0)
            {
                RemoveUnit();
            }
        }
    }
}
