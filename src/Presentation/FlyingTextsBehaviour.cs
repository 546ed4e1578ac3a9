/*
 * Shows pooled world-space floating numbers for damage, healing and free text.
 * FlyingTextsBehaviour picks a pool id from the element bonus, the critical flag and the skill
 * kind, then acquires a FlyingText. It parents the text, sets layer, sorting, text and position,
 * starts the tween, and subscribes once to its finished signal. When the signal fires, the
 * instance is handed back to the pool. FlyingText runs the fly, drift and fade tweens, and
 * dispatches its finished signal shortly after they end.
 */
using System.Collections.Generic;
using DG.Tweening;
using DalleMex.FightCore;
using DalleMex.Game;
using DalleMex.Pooler;
using TMPro;
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace DalleMex.Presentation
{
    /// <summary>
    /// Floating label; the pool callbacks activate it on acquire and deactivate it on return.
    /// </summary>
    public class FlyingText : MonoBehaviour, IPoolState
    {
        public readonly Signal<FlyingText> SignalOnFinished = new Signal<FlyingText>();
        
        private TextMeshPro _text;
        private Transform _transform;


        private void Awake()
        {
            // Components are cached in Awake, so the setters depend on Awake having run.
            _transform = GetComponent<Transform>();
            _text = GetComponentInChildren<TextMeshPro>();
        }


        public void SetText(string text)
        {
            _text.text = text;
        }


        public void SetColor(Color color)
        {
            _text.faceColor = color;
        }


        public void FadeInFlyUpAndFadeOut()
        {
            // Snaps to opaque, then moves relative to the current spot: up by the offset ±0.2 and
            // sideways by ±0.4. The last 0.1s fades out. For example, a duration of 1 fades from
            // 0.9 to 1.0 and signals at 1.1.
            _text.DOFade(1, 0f);
            _transform.DOMoveY(Constants.Instance.flying_text_offset_y + UnityEngine.Random.Range(-0.2f, 0.2f), Constants.Instance.flying_text_duration).SetRelative();
            _transform.DOMoveX(UnityEngine.Random.Range(-0.4f, 0.4f), Constants.Instance.flying_text_duration).SetRelative();
            _text.DOFade(0, 0.1f).SetDelay(Constants.Instance.flying_text_duration - 0.1f);
            DelayedCall.To(OnFinished, Constants.Instance.flying_text_duration + 0.1f);
        }


        public void Bump()
        {
            // Grows to scale 2 in 0.1s, then shrinks back to 1 over 0.3s starting as the first
            // tween ends.
            _transform.DOScale(2, 0.1f);
            _transform.DOScale(1, 0.3f).SetDelay(0.1f);
        }


        private void OnFinished()
        {
            SignalOnFinished.Dispatch(this);
        }


        public void SetPosition(Vector2 position)
        {
            // Local z is set to 0.
            transform.localPosition = new Vector3(position.x, position.y);
        }


        public void OnAcquiredPooler()
        {
            gameObject.SetActive(true);
        }


        public void OnReturnedPooler()
        {
            gameObject.SetActive(false);
        }


        public void SetSortingLayer(int sortingLayerOrder)
        {
            _text.sortingOrder = sortingLayerOrder;
        }
    }

    public class FlyingTextsBehaviour : Behaviour
    {
        /// <summary>
        /// Each axis of a damage number is jittered within ±0.2.
        /// </summary>
        const float RandomDamageNumberOffset = 0.2f;

        public Transform FlyingTextsContainer;
        public int SortingLayerOrder;

        private List<FlyingText> _flyingTexts;

        /// <summary>
        /// Ids passed to the flying text pool's Acquire, one for each visual style.
        /// </summary>
        private string Normal = "FlyingText Normal";
        private string Bonus = "FlyingText Bonus";
        private string Reduced = "FlyingText Reduced";
        private string CritNormal = "FlyingText Crit Normal";
        private string CritBonus = "FlyingText Crit Bonus";
        private string CritReduced = "FlyingText Crit Reduced";
        private string Heal = "FlyingText Heal";
        private string CritHeal = "FlyingText Heal Crit";
        private string Skill = "FlyingText Normal Skill";
        private string CritSkill = "FlyingText Crit Normal Skill";
        private string PassiveSkill = "FlyingText PassiveSkill";
        private string CritPassiveSkill = "FlyingText Crit PassiveSkill";


        public override void OnGameContextReady()
        {
            base.OnGameContextReady();
            _flyingTexts = new List<FlyingText>();
        }


        public void ShowDamageText(DamageResult damageResult, Vector2 position)
        {
            string flyingTextName;

            // Element bonus above 1 uses the bonus style, below 1 the reduced style, and exactly 1
            // the normal style.
            if (damageResult.ElementBonus > 1f)
            {
                flyingTextName = damageResult.IsCritical ? CritBonus : Bonus;
            }
            else if (damageResult.ElementBonus < 1f)
            {
                flyingTextName = damageResult.IsCritical ? CritReduced : Reduced;
            }
            else
            {
                flyingTextName = damageResult.IsCritical ? CritNormal : Normal;
            }

            // Skill kind overrides the element style. For example, a critical special-skill hit
            // with bonus 1.5 uses CritSkill.
            if (damageResult.Skill is ISpecialSkill)
            {
                flyingTextName = damageResult.IsCritical ? CritSkill : Skill;
            }
            else if (damageResult.Skill is IPassiveSkill)
            {
                flyingTextName = damageResult.IsCritical ? CritPassiveSkill : PassiveSkill;
            }

            Vector2 randomPosition = new Vector2(Random.Range(-RandomDamageNumberOffset, RandomDamageNumberOffset), Random.Range(-RandomDamageNumberOffset, RandomDamageNumberOffset));
            // Adding 0.5 and truncating rounds halves up for non-negative damage: 12.5 becomes 13
            // and 12.4 becomes 12.
            string damageText = ((long) (damageResult.FinalDamage + 0.5)).ToString();
            if (damageResult.IsCritical)
            {
                damageText += "!";
            }

            FlyingText flyingText = GetFlyingTextInstance(flyingTextName);
            _flyingTexts.Add(flyingText);
            flyingText.transform.SetParent(FlyingTextsContainer);
            flyingText.SetSortingLayer(SortingLayerOrder);
            flyingText.SetText(damageText);
            flyingText.FadeInFlyUpAndFadeOut();

            flyingText.SetPosition(position + randomPosition);

            // AddOnce ties one return-to-pool handler to this acquisition.
            flyingText.SignalOnFinished.AddOnce(OnFlyingTextFinished);
            if (damageResult.IsCritical)
            {
                flyingText.Bump();
            }
        }


        public void ShowHealText(double heal, bool isCrit, Vector2 position)
        {
            // Rounds as with damage but stores the result back in the double. A whole value prints
            // without decimals, so 7.6 shows as "+8".
            heal = (long) (heal + 0.5);
            string healText = '+' + heal.ToString();
            if (isCrit)
            {
                healText += '!';
            }

            FlyingText flyingText = GetFlyingTextInstance(isCrit ? CritHeal : Heal);
            _flyingTexts.Add(flyingText);
            flyingText.transform.SetParent(FlyingTextsContainer);
            flyingText.SetSortingLayer(SortingLayerOrder);
            flyingText.SetText(healText);
            flyingText.SetPosition(position);
            flyingText.FadeInFlyUpAndFadeOut();
            flyingText.SignalOnFinished.AddOnce(OnFlyingTextFinished);
            if (isCrit)
            {
                flyingText.Bump();
            }
        }


        public void ShowFlyingText(string text, Vector2 position)
        {
            FlyingText flyingText = GetFlyingTextInstance(Normal);
            _flyingTexts.Add(flyingText);
            flyingText.transform.SetParent(FlyingTextsContainer);
            flyingText.SetSortingLayer(SortingLayerOrder);
            flyingText.SetText(text);
            flyingText.SetPosition(position);
            flyingText.FadeInFlyUpAndFadeOut();
            flyingText.SignalOnFinished.AddOnce(OnFlyingTextFinished);
        }
        

        /// <summary>
        /// Puts the instance on this behaviour's layer.
        /// </summary>
        private FlyingText GetFlyingTextInstance(string id)
        {
            FlyingText textInstance = PresentationContext.Pools.FlyingTextPool.Acquire(id);
            textInstance.gameObject.SetLayer(gameObject.layer);
            return textInstance;
        }


        private void OnFlyingTextFinished(FlyingText flyingText)
        {
            // Drops the text from tracking and returns it to the pool for reuse.
            _flyingTexts.Remove(flyingText);
            PresentationContext.Pools.FlyingTextPool.Return(flyingText);
        }
    }
}
