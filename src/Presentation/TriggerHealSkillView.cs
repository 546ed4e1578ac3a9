/*
 * On each use of the skill, shows the heal effect on the target, starts it at the caster's
 * position and tweens it over 0.2 seconds to local position zero before returning it to the pool.
 */
using System.Collections.Generic;
using DG.Tweening;
using DalleMex.FightCore;
using UnityEngine;

namespace DalleMex.Presentation
{
    public class TriggerHealSkillView : SkillView
    {
        public FightEffect ReceivingEffectPrefab;

        private readonly List<FightEffect> _effectsInTransition = new List<FightEffect>();

        protected override void OnSkillUsed(Unit target)
        {
            base.OnSkillUsed(target);

            var receivingEffect = ShowEffectOnUnit(target, ReceivingEffectPrefab);
            receivingEffect.transform.position = UnitView.transform.position;

            receivingEffect.transform.DOLocalMove(Vector3.zero, 0.2f).OnComplete(OnEffectTransitionCompleted);

            _effectsInTransition.Add(receivingEffect);
        }

        private void OnEffectTransitionCompleted()
        {
            // Completions are matched first in, first out, which holds because every tween has the
            // same 0.2 second duration.
            var effect = _effectsInTransition[0];
            _effectsInTransition.RemoveAt(0);
            FightEffectsPool.Return(effect);
        }
    }
}
