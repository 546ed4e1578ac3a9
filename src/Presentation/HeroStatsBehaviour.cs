/*
 * Popup listing one hero's detailed stats. It draws the basic stats widget, shows movement speed
 * text from the hero definition, shows attack speed and range text from the hero's weapon
 * definition, and shows five stats as whole percentages. It also sets its camera depth on every
 * opening, using the caller's override when one is given.
 */
using DalleMex.FightCore;
using DalleMex.Game;
using System;
using TMPro;
using UnityEngine;

namespace DalleMex.Presentation
{
    public class HeroStatsBehaviour: PopupBehaviour<HeroStatsBehaviour.OpenProperties>
    {
        public TextMeshProUGUI CritChance;
        public TextMeshProUGUI HitChance;
        public TextMeshProUGUI MovingSpeed;
        public TextMeshProUGUI AttackSpeed;
        public TextMeshProUGUI DodgeChance;
        public TextMeshProUGUI CCResist;
        public TextMeshProUGUI Range;
        public TextMeshProUGUI CritDamage;

        public HeroStatsWidget BasicStats;
        public Camera Camera;

        private IHeroDataReadOnly _heroData;
        private float _cameraDepth;

        public override void OnGameContextReady()
        {
            base.OnGameContextReady();
            PopupId = Popup.HeroStats;
            // The camera's initial depth is saved once, so an override from one opening does not
            // carry into later openings that give no override.
            _cameraDepth = Camera.depth;
        }

        protected override void OnActivateStarted(OpenProperties properties)
        {
            base.OnActivateStarted(properties);
            _heroData = properties.HeroData;
            BasicStats.Draw(_heroData);

            MovingSpeed.text = _heroData.GetDefinition().movement_speed_text;

            // Attack speed and range are read from the weapon the hero model returns for this
            // hero, not from the hero definition.
            IWeaponDataReadOnly weaponData = Context.GameContext.HeroModelReadOnly.GetWeapon(_heroData);

            AttackSpeed.text = weaponData.Definition.attack_speed_text;
            CritChance.text = FormatPercentValue(_heroData.GetStatValue(StatName.CritChance));
            DodgeChance.text = FormatPercentValue(_heroData.GetStatValue(StatName.DodgeChance));
            CCResist.text = FormatPercentValue(_heroData.GetStatValue(StatName.CCResist));
            HitChance.text = FormatPercentValue(_heroData.GetStatValue(StatName.HitChance));
            CritDamage.text = FormatPercentValue(_heroData.GetStatValue(StatName.CritDamage));
            Range.text = weaponData.Definition.range_text;
            // Only a positive override is used. The default 0 of OpenProperties, or a negative
            // value, restores the saved depth.
            Camera.depth = properties.OverrideCameraDepth > 0 ? properties.OverrideCameraDepth : _cameraDepth;
        }

        /// <summary>
        /// Scales a fraction to percent and floors it: 0.157 becomes 15.7, which shows as "15%";
        /// 1.5 shows as "150%"; a small negative value like -0.001 floors to "-1%".
        /// </summary>
        private string FormatPercentValue(double value)
        {
            return $"{(int) Math.Floor(value * 100)}%";
        }

        public class OpenProperties : PopupProperties
        {
            public IHeroDataReadOnly HeroData;
            public float OverrideCameraDepth;
        }
    }
}
