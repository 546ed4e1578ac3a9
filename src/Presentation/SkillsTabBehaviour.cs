/*
 * Renders a hero's regular and leader skills into fixed arrays of rows. It redraws the stored hero
 * when that hero is recalculated or equips or unequips a weapon. The tab shows no currencies.
 */
using DalleMex.Common;
using DalleMex.Game;

namespace DalleMex.Presentation
{
    public class SkillsTabBehaviour : HeroTabBehaviour
    {
        public SkillRowBehaviour[] HeroSkills;
        public SkillRowBehaviour[] LeaderSkills;

        protected override void RegisterEvents()
        {
            base.RegisterEvents();
            
            // Game events
            EventAggregatorGame.Register<HeroModel.OnRecalculatedEvent>(OnHeroRecalculated, HandlerPriority.HIGH);
            EventAggregatorGame.Register<HeroModel.OnEquipWeaponEvent>(OnEquipWeapon, HandlerPriority.HIGH);
            EventAggregatorGame.Register<HeroModel.OnUnEquipWeaponEvent>(OnUnEquipWeapon, HandlerPriority.HIGH);
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();
            
            // Game events
            EventAggregatorGame.Unregister<HeroModel.OnRecalculatedEvent>(OnHeroRecalculated);
            EventAggregatorGame.Unregister<HeroModel.OnEquipWeaponEvent>(OnEquipWeapon);
            EventAggregatorGame.Unregister<HeroModel.OnUnEquipWeaponEvent>(OnUnEquipWeapon);
        }

        /// <summary>
        /// The recalculation redraw is skipped while the parent is inactive. The weapon handlers
        /// below do not check this.
        /// </summary>
        private void OnHeroRecalculated(HeroModel.OnRecalculatedEvent evt)
        {
            if (!_parent.IsActive)
                return;
            if (evt.HeroData.InstId == _heroData.InstId)
            {
                // Redraws from the stored hero reference rather than the event's data.
                Draw(_heroData, false);
            }
        }

        private void OnUnEquipWeapon(HeroModel.OnUnEquipWeaponEvent evt)
        {
            if (evt.HeroData.InstId == _heroData.InstId)
            {
                Draw(_heroData, false);
            }
        }

        private void OnEquipWeapon(HeroModel.OnEquipWeaponEvent evt)
        {
            if (evt.HeroData.InstId == _heroData.InstId)
            {
                Draw(_heroData, false);
            }
        }

        public override void Show()
        {
            base.Show();
            ShowNoCurrencies();
        }

        
        /// <summary>
        /// The `readOnly` argument does not change what is drawn here.
        /// </summary>
        public override void Draw(IHeroDataReadOnly heroData, bool readOnly)
        {
            _heroData = heroData;
            int i = 0;
            // Hero skills
            foreach (var skill in _heroData.Skills)
            {
                if (skill.show_in_ui)
                {
                    bool locked = _heroData.GetLevel() < skill.level_required;
                    HeroSkills[i].SetSkillData(skill, false, locked, AssetModel);
                    i++;
                }
            }

            for (var index = i; index < HeroSkills.Length; index++)
            {
                HeroSkills[index].Hide();
            }

            i = 0;
            // Leader skills are not filtered: each row takes the skill at the same index, and any
            // extra rows are hidden.
            foreach (var skillRow in LeaderSkills)
            {
                if (i < _heroData.LeaderSkills.Count)
                {
                    var skill = _heroData.LeaderSkills[i];
                    bool locked = _heroData.GetLevel() < skill.level_required;
                    skillRow.SetSkillData(skill, false, locked, AssetModel);
                }
                else
                {
                    skillRow.Hide();
                }
                i++;
            }
        }
    }
}
