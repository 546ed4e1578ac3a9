/*
 * Base skill view with only a receiving effect prefab field added.
 */
using DG.Tweening;
using DalleMex.FightCore;
using UnityEngine;

namespace DalleMex.Presentation
{
    public class TriggerBuffSkillView : SkillView
    {
        public FightEffect ReceivingEffectPrefab;
    }
}
