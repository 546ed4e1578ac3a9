/*
 * Animates one reward icon in three steps. FlyTo picks a random point around the start, chooses an
 * arc curve list by distance, and tweens there while the curve lifts the inner Container. The icon
 * then waits 4 seconds and can be clicked; a click or a wave ending cuts the wait short. After
 * that, Update homes it onto the target transform. On arrival it raises FlyingCompleteEvent, plays
 * Finish or Rejected, and returns itself to the pool 0.5 seconds later. SetReward supplies the
 * reward and whether it can be added.
 */
using DG.Tweening;
using DalleMex.Common;
using DalleMex.Game;
using Shared.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace DalleMex.Presentation
{
    public class FlyingRewardBehaviour : Behaviour
    {
        /// <summary>
        /// Animator trigger names, for the start of flight, an accepted arrival and a rejected
        /// arrival.
        /// </summary>
        private const string TriggerStart = "Start";
        private const string TriggerFinish = "Finish";
        private const string TriggerRejected = "Rejected";

        /// <summary>
        /// Multiplies the curve value to give the arc height in Container local units.
        /// </summary>
        public float CurveCoeficient;
        public System.Collections.Generic.List<AnimationCurve> AnimationCurvesNear;
        public System.Collections.Generic.List<AnimationCurve> AnimationCurvesNormal;
        public System.Collections.Generic.List<AnimationCurve> AnimationCurvesFar;
        private AnimationCurve _chosenAnimationCurve;

        /// <summary>
        /// FarDistance is the radius of the random offset and MinimumDistance the smallest allowed
        /// offset. NearDistance and NormalDistance are the thresholds that pick a curve list.
        /// </summary>
        public float MinimumDistance;
        public float NearDistance;
        public float NormalDistance;
        public float FarDistance;

        /// <summary>
        /// Units per second for the outgoing tween, because it is set as speed-based.
        /// </summary>
        public float Speed;
        public Transform Container;

        private Vector3 _startPosition;
        private Vector3 _endPosition;
        public Image Icon;

        private Tweener _tweener1;
        private Tweener _tweener2;
        private Transform _targetTransform;
        private Animator _animator;
        public Button Button;
        /// <summary>
        /// A value above 0 means the icon is waiting at its end point. Update counts it down.
        /// </summary>
        private float _waitSeconds;

        private Reward _reward;
        private bool _canAddReward;
        private bool _isMovingTowardsTarget;

        public delegate void FlyingCompleteDelegate(FlyingRewardBehaviour flyingReward);

        public event FlyingCompleteDelegate FlyingCompleteEvent;

        internal RectTransform RectTransform { get; private set; }

        public bool CanAddReward { get { return _canAddReward;} }

        public override void OnGameContextReady()
        {
            base.OnGameContextReady();

            RectTransform = this.transform as RectTransform;
            _animator = GetComponent<Animator>();
        }

        /// <summary>
        /// position1 is used only when no curve was chosen. The target transform is followed later,
        /// after the wait.
        /// </summary>
        public void FlyTo(Vector3 position1, Transform targetTransform)
        {
            _waitSeconds = 0f;
            Button.interactable = false;
            _isMovingTowardsTarget = false;

            _targetTransform = targetTransform;
            _startPosition = transform.position;
            _animator.SetTrigger(TriggerStart);

            float distance = 0f;
            // Draws points inside a circle of radius FarDistance around the start, keeping its z,
            // until one lies at least MinimumDistance away.
            while (distance < MinimumDistance)
            {
                _endPosition = UnityEngine.Random.insideUnitCircle * FarDistance;
                _endPosition += _startPosition;
                _endPosition.z = _startPosition.z;

                distance = Vector3.Distance(_startPosition, _endPosition);
            }

            _chosenAnimationCurve = null;
            // Example: with NearDistance 2 and NormalDistance 4, a distance of 3 picks from
            // AnimationCurvesNormal, and 5 picks from AnimationCurvesFar.
            if (distance < NearDistance)
            {
                _chosenAnimationCurve = AnimationCurvesNear.Random();
            }
            else if (distance < NormalDistance)
            {
                _chosenAnimationCurve = AnimationCurvesNormal.Random();
            }
            else
            {
                _chosenAnimationCurve = AnimationCurvesFar.Random();
            }

            // If no curve came back, the icon instead moves straight to position1 over 0.5 seconds
            // on separate x and y tweens.
            if (_chosenAnimationCurve == null)
            {
                _tweener1 = transform.DOMoveX(position1.x, 0.5f)
                    .SetEase(Ease.OutQuad);
                _tweener2 = transform.DOMoveY(position1.y, 0.5f)
                    .OnComplete(OnFlying1Completed);
            }
            else
            {
                // A factor between 0.9 and 1.1, so the arc height varies slightly between flights.
                float randomCoef = 1f + UnityEngine.Random.Range(-0.1f, 0.1f);
                transform.DOMove(_endPosition, Speed).SetSpeedBased(true)
                    .SetEase(Ease.Linear)
                    .OnUpdate(() => {
                        float currentDistance = Vector3.Distance(transform.position, _endPosition);
                        // t is the fraction of the distance still to go: 1 at the start and 0 at
                        // the end. The curve is therefore read from 0 to 1. Example: distance 4
                        // with 1 left gives t 0.25 and evaluates 0.75.
                        float t = currentDistance / distance;
                        float y = _chosenAnimationCurve.Evaluate(1 - t);
                        y *= randomCoef * CurveCoeficient;
                        // Only the inner Container is offset, so the root moves in a straight line
                        // while the icon appears to arc.
                        Container.localPosition = new Vector3(0, y, 0);
                    })
                    .OnComplete(OnFlying1Completed);
            }
        }

        protected override void RegisterEvents()
        {
            base.RegisterEvents();

            EventAggregator.Register<WaveWonEvent>(this.OnWaveWon);
            EventAggregator.Register<WaveLostEvent>(this.OnWaveLost);
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();

            EventAggregator.Unregister<WaveWonEvent>(this.OnWaveWon);
            EventAggregator.Unregister<WaveLostEvent>(this.OnWaveLost);
        }

        /// <summary>
        /// When a wave ends, the waiting icon heads for its target at once.
        /// </summary>
        private void OnWaveWon(WaveWonEvent evt)
        {
            ForceCompleted();
        }

        private void OnWaveLost(WaveLostEvent evt)
        {
            ForceCompleted();
        }

        private void OnFlying1Completed()
        {
            Button.interactable = true;
            // The icon becomes clickable and waits 4 seconds before homing.
            _waitSeconds = 4f;

            _tweener1 = null;
            _tweener2 = null;
        }

        private void Update()
        {
            // The countdown runs only while the object is active.
            if (gameObject.activeSelf && _waitSeconds > 0f)
            {
                _waitSeconds -= Time.deltaTime;
                if (_waitSeconds <= 0f)
                {
                    OnWaitingCompleted();
                }
            }
            if (_isMovingTowardsTarget)
            {
                // Moves at 20 units per second toward the target's current position each frame, so
                // it follows a moving target. It completes within 1 unit.
                transform.position = Vector3.MoveTowards(transform.position, _targetTransform.position, 20f * Time.deltaTime);
                if (Vector3.Distance(transform.position, _targetTransform.position) < 1f)
                {
                    OnFlyingToTargetCompleted();
                }
            }
        }

        private void OnWaitingCompleted()
        {
            _isMovingTowardsTarget = true;
            Button.interactable = false;
        }

        private void OnFlyingToTargetCompleted()
        {
            Button.interactable = false;
            _isMovingTowardsTarget = false;

            // Finish plays before listeners are notified. Rejected plays after, with a short
            // sideways and upward bounce over 0.5 seconds.
            if (_canAddReward)
            {
                _animator.SetTrigger(TriggerFinish);
            }

            _tweener1 = null;

            if (FlyingCompleteEvent != null)
            {
                FlyingCompleteEvent.Invoke(this);
            }

            if (!_canAddReward)
            {
                _animator.SetTrigger(TriggerRejected);
                Vector3 position2 = new Vector3(transform.position.x + UnityEngine.Random.Range(-1, -2), transform.position.y + Random.Range(0.5f, 2f), 0);
                _tweener1 = transform.DOMoveX(position2.x, 0.5f);
                _tweener2 = transform.DOMoveY(position2.y, 0.5f).SetEase(Ease.OutQuad);
            }

            // Returning to the pool is delayed 0.5 seconds so the bounce and the trigger animation
            // can play.
            DelayedCall.To(OnFlyingCompleted, 0.5f);
        }

        private void OnFlyingCompleted()
        {
            // Any remaining tweens are killed so they cannot move the object once it is back in
            // the pool.
            if (_tweener1 != null)
            {
                _tweener1.Kill();
            }
            if (_tweener2 != null)
            {
                _tweener2.Kill();
            }

            _tweener1 = null;
            _tweener2 = null;
            
            this.PresentationContext.Pools.Return(this);
        }

        public void OnClick()
        {
            ForceCompleted();
        }

        public void ForceCompleted()
        {
            // Acts only during the wait. During the outgoing flight or the homing it does nothing.
            if (_waitSeconds > 0f)
            {
                _waitSeconds = 0f;
                OnWaitingCompleted();
            }
        }

        /// <summary>
        /// Stores the reward and the accept flag that decides Finish or Rejected on arrival, and
        /// loads the reward's icon synchronously.
        /// </summary>
        public void SetReward(Reward reward, bool canAddReward)
        {
            _reward = reward;
            _canAddReward = canAddReward;

            string iconId = GameContext.RewardsModelReadOnly.GetRewardIcon(reward);
            SetIcon(iconId);
        }

        public Reward GetReward()
        {
            return _reward;
        }

        private void SetIcon(string iconId)
        {
            Icon.sprite = AssetModel.GetSpriteBlocking(iconId);
        }
    }
}
