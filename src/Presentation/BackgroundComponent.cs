/*
 * Shows the parallax backdrop for one fight view. On a show request it loads a ParallaxBackground
 * prefab from Resources by id, instantiates it under this object and announces it with
 * FightBackgroundCreatedEvent. At most one instance is kept in _parallaxBackground: a new id
 * destroys the old one first, and a stage end or a dispose request also destroys it. Each handler
 * ignores events whose CoreLoop is not this component's, so several fight views can share the
 * aggregator. When no prefab exists, the request is passed on as a flat background request
 * instead.
 */
using UnityEngine;

namespace DalleMex.Presentation
{
    public class BackgroundComponent : FightComponentBehaviour
    {
        /// <summary>
        /// Holds the single live instance, or null when none is shown; only CreateBackground and
        /// RemoveBackground change it.
        /// </summary>
        private ParallaxBackground _parallaxBackground;

        protected override void RegisterEvents()
        {
            base.RegisterEvents();
            EventAggregator.Register<ShowFightBackgroundRequestedEvent>(OnShowFightBackgroundRequested);
            EventAggregator.Register<DisposeFightBackgroundRequestedEvent>(OnDisposeFightBackgroundRequested);
            EventAggregator.Register<StageEndedEvent>(OnStageEnded);
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();
            EventAggregator.Unregister<ShowFightBackgroundRequestedEvent>(OnShowFightBackgroundRequested);
            EventAggregator.Unregister<DisposeFightBackgroundRequestedEvent>(OnDisposeFightBackgroundRequested);
            EventAggregator.Unregister<StageEndedEvent>(OnStageEnded);
        }

        private void OnShowFightBackgroundRequested(ShowFightBackgroundRequestedEvent evt)
        {
            if (evt.CoreLoop != CoreLoop)
            {
                return;
            }

            CreateBackground(evt.BackgroundId);
        }

        private void OnStageEnded(StageEndedEvent evt)
        {
            if (evt.CoreLoop != CoreLoop)
            {
                return;
            }

            RemoveBackground();
        }

        private void OnDisposeFightBackgroundRequested(DisposeFightBackgroundRequestedEvent evt)
        {
            if (evt.CoreLoop != CoreLoop)
            {
                return;
            }

            RemoveBackground();
        }

        private void CreateBackground(string backgroundId)
        {
            // When the live instance's name equals the requested id, the instance is kept as it is
            // and only the created event below is sent again.
            if (_parallaxBackground != null && _parallaxBackground.name == backgroundId)
            {
                //background already exists
            }
            else
            {
                if (_parallaxBackground != null)
                {
                    RemoveBackground();
                }

                ParallaxBackground parallaxBackgroundPrefab = Resources.Load<ParallaxBackground>(backgroundId);
                // For a missing prefab, the flat request is raised and the method returns early,
                // so no FightBackgroundCreatedEvent is sent and _parallaxBackground stays null.
                if (parallaxBackgroundPrefab == null)
                {
                    Log.Warning($"Parallax prefab not found for: {backgroundId} trying flat background");
                    EventAggregator.Trigger(new ShowFlatFightBackgroundRequestedEvent { BackgroundIds = new []{backgroundId}});
                    return;
                }

                _parallaxBackground = Instantiate(parallaxBackgroundPrefab);
                // The clone is placed at this object's origin and given this object's layer.
                _parallaxBackground.transform.SetParent(transform);
                _parallaxBackground.transform.localPosition = Vector3.zero;
                _parallaxBackground.gameObject.SetLayer(transform.gameObject.layer);
            }

            EventAggregator.Trigger(new FightBackgroundCreatedEvent
            {
                CoreLoop = CoreLoop,
                ParallaxBackground = _parallaxBackground
            });
        }

        private void RemoveBackground()
        {
            if (_parallaxBackground != null)
            {
                Destroy(_parallaxBackground.gameObject);
                _parallaxBackground = null;
            }
        }
    }
}
