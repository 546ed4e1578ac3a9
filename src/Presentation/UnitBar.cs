/*
 * Draws a floating health and energy bar over one fight unit on a UI canvas, with buff icons in
 * two rows and buff effects placed on the unit's view. A pooled bar is bound in two steps:
 * SetUnitView supplies the level text, element sprite and side colours, and SetUnit stores the
 * fight unit, looks up its special skill and subscribes to the fight's buff, heal and damage
 * events. While the bar is shown, LateUpdate runs Tick every frame, which keeps the bar above the
 * unit's head, resizes the energy bar and briefly re-runs the buff layouts after a change. Hp is
 * redrawn only from the heal and damage handlers, not every frame. OnReturnedPooler releases icons
 * and effects and clears the unit through RemoveUnit.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using DalleMex.FightCore;
using DalleMex.Game;
using DalleMex.Pooler;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DalleMex.Presentation
{
    public class UnitBar : Behaviour, IPoolState
    {
        /// <summary>
        /// Static, so it is shared by every bar. When it is false, UpdateDebugText returns at once
        /// and HpText keeps the empty text set in Awake.
        /// </summary>
        public static bool ShowDebugValues;
        public HorizontalLayoutGroup PositiveBuffsContainer;
        public HorizontalLayoutGroup NegativeBuffsContainer;
        public Image HpImage;
        public Image HpFlashImage;
        public Image SpecialSkillImage;
        public Image ElementImage;
        public TextMeshProUGUI LevelText;
        public TextMeshProUGUI HpText;
        private UnitView _unitView;
        private Unit _unit;
        private ISpecialSkill _specialSkill;
        /// <summary>
        /// Full bar sizes are read in Awake from the prefab's sizeDelta. Every later width is a
        /// fraction of these, so they must be read before any tween resizes the images.
        /// </summary>
        private float _fullHpWidth;
        private float _fullHpHeight;
        private float _fullEnergyWidth;
        private float _fullEnergyHeight;

        /// <summary>
        /// Keyed by buff id, with one icon per id. A repeated buff raises the icon's stack count
        /// instead of adding a second icon.
        /// </summary>
        private readonly Dictionary<string, BuffIcon> _buffIcons = new Dictionary<string, BuffIcon>();
        /// <summary>
        /// Holds only looping effects, at most one per buff id.
        /// </summary>
        private readonly Dictionary<string, FightEffect> _buffEffects = new Dictionary<string, FightEffect>();

        [Header("Colors")]
        private Color _specialSkillColor;
        
        public Color _specialSkillReadyColor = Color.yellow;
        public Color _enemyHpColor;
        public Color _enemyHpFlashColor;
        /// <summary>
        /// The player colours are copied from the prefab images in Awake. The enemy colours come
        /// from the public fields.
        /// </summary>
        private Color _playerHpColor;
        private Color _playerHpFlashColor;


        /// <summary>
        /// Frame counters for the layout refresh. A buff change sets one to 3, and each Tick
        /// toggles its group and decrements while the value is 0 or more, so it runs on four ticks
        /// (3, 2, 1, 0) and then rests at -1. The starting value of 0 gives a single toggle on the
        /// first tick.
        /// </summary>
        private int _positiveBuffsLayoutRefreshTime;
        private int _negativeBuffsLayoutRefreshTime;
        private bool _isVisible;

        private void Awake()
        {
            _fullHpWidth = HpImage.rectTransform.sizeDelta.x;
            _fullHpHeight = HpImage.rectTransform.sizeDelta.y;
            _fullEnergyWidth = SpecialSkillImage.rectTransform.sizeDelta.x;
            _fullEnergyHeight = SpecialSkillImage.rectTransform.sizeDelta.y;
            _specialSkillColor = SpecialSkillImage.color;
            _playerHpColor = HpImage.color;
            _playerHpFlashColor = HpFlashImage.color;

            HpText.text = string.Empty;
        }

        /// <summary>
        /// fromZero first snaps the scale to 0 with a zero-length tween, so the bar grows from
        /// nothing. Tick is called at once so the bar is placed before the first LateUpdate.
        /// </summary>
        public void Show(bool fromZero = false, bool instant = false)
        {
            if (fromZero)
            {
                transform.DOScale(0, 0);
            }

            var duration = instant ? 0 : 0.3f;
            transform.DOScale(1f, duration).OnComplete(OnShowCompleted);
            _isVisible = true;
            Tick();
        }

        private void OnShowCompleted()
        {
            LevelText.text = LevelText.text;
        }

        /// <summary>
        /// Shrinks to 0.01 rather than 0. With returnToPool, the bar goes back to the pool only
        /// when the tween completes, while _isVisible is cleared at once so Tick stops moving it.
        /// </summary>
        public void Hide(bool returnToPool = false, bool instant = false)
        {
            var duration = instant ? 0 : 0.3f;
            var tween = transform.DOScale(0.01f, duration);
            if (returnToPool)
            {
                tween.OnComplete(() => PresentationContext.Pools.Return(this));
            }
            _isVisible = false;
        }

        /// <summary>
        /// isLeft picks the player or enemy hp colours. Called before SetUnit, UpdateHp draws a
        /// full bar because _unit is still null.
        /// </summary>
        public void SetUnitView(UnitView unitView, bool isLeft)
        {
            _unitView = unitView;
            var heroData = unitView.GetHeroData();
            LevelText.text = heroData.GetLevel().ToString();
            // The element definition is looked up by the enum value's name.
            var elementDef = DefinitionsModel.ElementDefModel.GetDefinition(heroData.GetElement().ToString(), false);
            ElementImage.sprite = AssetModel.GetSprite(elementDef.background);

            if (isLeft)
            {
                HpImage.color = _playerHpColor;
                HpFlashImage.color = _playerHpFlashColor;
            }
            else
            {
                HpImage.color = _enemyHpColor;
                HpFlashImage.color = _enemyHpFlashColor;
            }

            UpdateHp();
        }

        /// <summary>
        /// A unit without an ISpecialSkill leaves _specialSkill unset, so Tick does not drive the
        /// energy bar. SetSpecialCooldown(0) then resets the energy width to zero.
        /// </summary>
        public void SetUnit(Unit unit)
        {
            _unit = unit;

            if(_unit.SkillManager.HasSkill<ISpecialSkill>())
            {
                _specialSkill = _unit.SkillManager.GetSkill<ISpecialSkill>();
                SpecialSkillImage.color = _specialSkillColor;
            }
            else
            {
                SpecialSkillImage.color = Color.clear;
            }

            // The handlers are added to the fight's shared event lists. Each call adds them again
            // for the new unit.
            unit.Fight.Events.UnitReceivedBuff.Add(OnUnitReceivedBuff);
            unit.Fight.Events.UnitLostBuff.Add(OnUnitLostBuff);
            unit.Fight.Events.UnitReceivedHeal.Add(OnUnitReceivedHeal);
            unit.Fight.Events.UnitReceivedDamage.Add(OnUnitReceivedDamage);

            Tick();
            UpdateHp();
            SetSpecialCooldown(0);
        }

        private void OnUnitReceivedHeal(Unit unit, Projectile projectile, Skill skill, HealingResult healingResult)
        {
            // Fight events fire for every unit in the fight, so the handler ignores other units.
            // Casting to object compares references and skips any == operator defined on Unit.
            if ((object)_unit != (object)unit)
                return;
            
            UpdateHp();
        }

        private void OnUnitReceivedDamage(Unit unit, Projectile projectile, Skill skill, DamageResult damageResult)
        {
            if ((object)_unit != (object)unit)
                return;
            
            UpdateHp();
        }

        /// <summary>
        /// Detaches the buff handlers and drops the unit and skill references. Calling it with no
        /// unit only clears _specialSkill.
        /// </summary>
        public void RemoveUnit()
        {
            if (_unit != null)
            {
                _unit.Fight.Events.UnitReceivedBuff.Remove(OnUnitReceivedBuff);
                _unit.Fight.Events.UnitLostBuff.Remove(OnUnitLostBuff);
                _unit = null;
            }
            
            _specialSkill = null;
        }

        /// <summary>
        /// Kills any running tween and hides the energy bar at zero size, so a reused bar does not
        /// show the previous unit's energy.
        /// </summary>
        public void OnAcquiredPooler()
        {
            SpecialSkillImage.color = Color.clear;
            SpecialSkillImage.rectTransform.DOKill();
            SpecialSkillImage.rectTransform.sizeDelta = Vector2.zero;
        }

        /// <summary>
        /// Tweens are killed first so a pending resize does not keep running on a pooled object.
        /// </summary>
        public void OnReturnedPooler()
        {
            SpecialSkillImage.rectTransform.DOKill();
            SpecialSkillImage.rectTransform.sizeDelta = Vector2.zero;

            HpImage.rectTransform.DOKill();
            HpFlashImage.rectTransform.DOKill();

            foreach (var buffIcon in _buffIcons.Values)
            {
                PresentationContext.Pools.Return(buffIcon);
            }
            _buffIcons.Clear();

            // Each tracked effect stops looping and detaches its unit effect before the map is
            // cleared.
            foreach (var effect in _buffEffects.Values)
            {
                effect.StopLoopEffect();
                if (effect.UnitEffect != null)
                {
                    effect.UnitEffect.RemoveFromUnit();
                    effect.UnitEffect = null;
                }
            }
            _buffEffects.Clear();

            RemoveUnit();
            _specialSkill = null;
            _unitView = null;
        }

        /// <summary>
        /// LateUpdate runs after every Update, so the bar follows the head position the unit has
        /// for this frame.
        /// </summary>
        private void LateUpdate()
        {
            Tick();
        }

        private void Tick()
        {
            if (_isVisible == false)
                return;

            if (_specialSkill != null)
            {
                SetSpecialCooldown(_unit.Stats.Energy / _unit.Stats.EnergyMax);
            }

            if (_unitView != null)
            {
                // The world point is lifted above the head by a shared constant, then converted to
                // a local position on the fight canvas.
                var worldPosition = _unitView.HeadTopTransform.position + new Vector3(0, Constants.Instance.fight_hp_bar_offset_y, 0);
                transform.localPosition = FightUtils.WorldToScreenPosition(worldPosition, _unitView.FightBehaviour.Camera, _unitView.FightBehaviour.Canvas);
            }

            RefreshBuffContainersIfNeeded();
        }

        private void RefreshBuffContainersIfNeeded()
        {
            if (_positiveBuffsLayoutRefreshTime >= 0)
            {
                _positiveBuffsLayoutRefreshTime--;
                // Disabling and re-enabling the group makes it lay out its children again after
                // icons are added or removed.
                PositiveBuffsContainer.enabled = false;
                PositiveBuffsContainer.enabled = true;
            }

            if (_negativeBuffsLayoutRefreshTime >= 0)
            {
                _negativeBuffsLayoutRefreshTime--;
                NegativeBuffsContainer.enabled = false;
                NegativeBuffsContainer.enabled = true;
            }
        }

        /// <summary>
        /// v is capped at 1 but not clamped below 0. For example, v = 0.5 with a full width of 120
        /// tweens to 60 over 0.1 s. Anything from 0.99 upward counts as ready and gets the ready
        /// colour. Tick calls this every frame, so the tween is killed and restarted each time.
        /// </summary>
        private void SetSpecialCooldown(double v)
        {
            if (v > 1)
            {
                v = 1;
            }

            SpecialSkillImage.rectTransform.DOKill();
            SpecialSkillImage.rectTransform.DOSizeDelta(new Vector2((float)(v * _fullEnergyWidth), _fullEnergyHeight), 0.1f);
            if (v >= 0.99f)
            {
                SpecialSkillImage.color = _specialSkillReadyColor;
            }
            else
            {
                SpecialSkillImage.color = _specialSkillColor;
            }

            UpdateDebugText();
        }

        private void UpdateHp ()
        {
            // Without a unit the bar is drawn at full width.
            float width = _fullHpWidth;

            if (_unit != null)
            {
                width = (float) _unit.Stats.RelativeHp * _fullHpWidth;
            }

            HpImage.rectTransform.DOKill();
            HpFlashImage.rectTransform.DOKill();

            HpImage.rectTransform.DOSizeDelta(new Vector2(width, _fullHpHeight), 0.1f);
            // The flash image follows the main bar after a 0.4 s delay, so the lost hp stays
            // visible in the flash colour for a moment. Both tweens are killed first so quick hits
            // retarget from the current size.
            HpFlashImage.rectTransform.DOSizeDelta(new Vector2(width, _fullHpHeight), 0.1f).SetDelay(0.4f);
            

            UpdateDebugText();
        }

        private void UpdateDebugText()
        {
            if (ShowDebugValues == false)
                return;

            string debugTextHp = string.Empty;

            if (_unitView != null)
            {
                debugTextHp += _unitView.GetHeroData().GetDefinition().id + Environment.NewLine;
            }

            if (_unit != null)
            {
                // The casts to long drop fractions from the shown values.
                debugTextHp += (long)_unit.Stats.Hp + "/" + (long) _unit.Stats.HpMax + Environment.NewLine;
            }

            if (_specialSkill != null)
            {
                debugTextHp += (long) _unit.Stats.Energy + "/" + (long)_unit.Stats.EnergyMax + Environment.NewLine;
            }

            if (_unit != null)
            {
                double shield = _unit.GetTotalStatValue(StatName.Shield);
                // The shield value is appended only when it is above 0.5.
                if (shield > 0.5)
                {
                    debugTextHp += " (" + shield + ")";
                }
            }

            HpText.text = debugTextHp;
        }

        private void OnUnitReceivedBuff(Unit unit, Buff buff)
        {
            if ((object)unit != (object)_unit)
                return;       
            // Dead units get no new buff visuals.
            if (unit.Status.Alive == false)
                return;       

            // The effect is added before the HIDDEN check, so a hidden buff still gets its effect
            // but never an icon.
            AddBuffEffect(buff);
            
            BuffDefData def = GameContext.DefinitionsModel.BuffsDefModel.GetDefinition(buff.Id, false);
            if (def.icon == "HIDDEN")
                return;

            // The first buff with a given id gets a pooled icon in the positive or negative row.
            // Later ones only add a stack.
            if (_buffIcons.ContainsKey(buff.Id) == false)
            {
                var pools = PresentationContext.Pools;
                var container = buff.IsPositive ? PositiveBuffsContainer : NegativeBuffsContainer;
                var buffIcon = pools.Acquire<BuffIcon>(container.transform);

                _buffIcons.Add(buff.Id, buffIcon);
                buffIcon.SetBuff(buff);
            }
            else
            {
                var buffIcon = _buffIcons[buff.Id];
                buffIcon.IncremenetStackCount();
            }

            if (buff.IsPositive)
            {
                // Starts the four-tick layout refresh for the row that changed.
                _positiveBuffsLayoutRefreshTime = 3;
            }
            else
            {
                _negativeBuffsLayoutRefreshTime = 3;
            }
        }

        private void OnUnitLostBuff(Unit unit, Buff buff)
        {
            if ((object)unit != (object)_unit)
                return;

            RemoveBuffEffect(buff);
            
            BuffDefData def = GameContext.DefinitionsModel.BuffsDefModel.GetDefinition(buff.Id, false);
            if (def.icon == "HIDDEN")
                return;
            
            if (_buffIcons.ContainsKey(buff.Id))
            {
                var buffIcon = _buffIcons[buff.Id];
                buffIcon.DecremenetStackCount();

                if (buffIcon.StackCount <= 0)
                {
                    // Removed from the dictionary and returned to the pool when stacks reach zero.
                    _buffIcons.Remove(buff.Id);
                    PresentationContext.Pools.Return(buffIcon);
                }

                // A row is refreshed only when an icon for this buff existed, so hidden buffs and
                // unknown ids cause no refresh.
                if (buff.IsPositive)
                {
                    _positiveBuffsLayoutRefreshTime = 3;
                }
                else
                {
                    _negativeBuffsLayoutRefreshTime = 3;
                }
            }
        }

        private void AddBuffEffect(Buff buff)
        {
            // The pool can return null, and a buff with no effect then gets nothing here.
            var effect = PresentationContext.Pools.FightEffectsPool.Acquire(buff.Id);
            if (effect != null)
            {
                effect.AddToUnitView(_unitView);
                // Only the first looping effect per buff id is tracked; later ones for the same id
                // are stopped at once so only the tracked one plays.
                if (effect.IsLooping)
                {
                    if (_buffEffects.ContainsKey(buff.Id))
                    {
                        effect.StopLoopEffect();
                        return;
                    }
                    _buffEffects.Add(buff.Id, effect);
                }

                // The unit effect comes from the factory for this buff and may be null. In that
                // case nothing more is attached.
                effect.UnitEffect = UnitEffectFactory.GetEffect(buff);
                if (effect.UnitEffect == null)
                {
                    return;
                }
                
                effect.UnitEffect.AddToUnit(_unitView);
            }
        }

        /// <summary>
        /// Only effects stored in _buffEffects are found here, and AddBuffEffect stores only
        /// looping ones.
        /// </summary>
        private void RemoveBuffEffect(Buff buff)
        {
            if (_buffEffects.ContainsKey(buff.Id))
            {
                var effect = _buffEffects[buff.Id];
                if (effect.IsLooping)
                {
                    effect.StopLoopEffect();
                    _buffEffects.Remove(buff.Id);
                }
                
                if (effect.UnitEffect != null)
                {
                    effect.UnitEffect.RemoveFromUnit();
                    effect.UnitEffect = null;
                }
            }
        }
    }
}
