/*
 * Base class for the parts of a fight view. FightBaseBehaviour calls Init with its CoreLoop. Init
 * copies that loop, the owner and the owner's FightViewDataProvider, finds the nearest parent
 * Canvas, and then calls InitInternal, the hook that subclasses override for their own setup.
 */
using UnityEngine;

namespace DalleMex.Presentation
{
    public class FightComponentBehaviour : VisualElement
    {
        protected CoreLoop CoreLoop;
        protected FightBaseBehaviour FightBaseBehaviour;
        protected FightViewDataProvider FightViewDataProvider;
        protected Canvas Canvas;

        public void Init(CoreLoop coreLoop, FightBaseBehaviour fightBaseBehaviour)
        {
            CoreLoop = coreLoop;
            FightBaseBehaviour = fightBaseBehaviour;
            FightViewDataProvider = FightBaseBehaviour.FightViewDataProvider;
            Canvas = gameObject.GetComponentInParent<Canvas>();
            Debug.Log($"{CoreLoop} init {this}");
            InitInternal();
        }

        protected virtual void InitInternal()
        {
        }
    }
}
