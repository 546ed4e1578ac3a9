/*
 * Tutorial step that places a pointer arrow on a button or other scene object after a delay and
 * can remove it again. Execute resets per-run state, looks up the id first as a ButtonElement and
 * then as any transform, and schedules AddTo. For buttons of type WeakArrow or ButtonArrow it also
 * hooks the click, and WeakArrow additionally hooks popup and loop events. AddTo instantiates the
 * shared prefab under the chosen parent. RemoveTutorialArrow, reached from any hook, sets
 * _isRemoved, undoes the hooks and destroys the arrow.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using DalleMex.FightCore;

namespace DalleMex.Presentation
{
    public class ShowArrowTutorialAction : TutorialAction
    {
        /// <summary>
        /// HideArrowTutorialAction looks for the same "_Arrow" suffix, written there as a literal.
        /// </summary>
        public const string ArrowNameSuffix = "_Arrow";
        private const string TutorialArrowPrefabId = "TutorialArrow";

        /// <summary>
        /// A static cache: the prefab is loaded from Resources on first use and then shared by
        /// every instance.
        /// </summary>
        private static TutorialArrow _tutorialArrowPrefab;

        private string _buttonName;
        private string _scene;
        private float _delay;
        private Vector3 _offset;
        /// <summary>
        /// How many levels above the target the arrow is parented; 0 parents it to the target
        /// itself.
        /// </summary>
        private int _parentCount;
        private TutorialArrow _arrow;
        private Button _button;
        private Transform _targetTransform;
        private Type _type;
        /// <summary>
        /// Set by RemoveTutorialArrow so that an AddTo still pending after removal creates nothing.
        /// </summary>
        private bool _isRemoved;

        /// <summary>
        /// For buttons, WeakArrow is removed on click or on popup and loop events, ButtonArrow only
        /// on click, and PermaArrow has no removal hook in this class.
        /// </summary>
        private enum Type
        {
            WeakArrow = 0,
            ButtonArrow = 1,
            PermaArrow = 2
        }

        protected override void ParseParameters(string id, System.Collections.Generic.List<string> parameters)
        {
            base.ParseParameters(id, parameters);

            _buttonName = id;
            _scene = GetNextString();
            _delay = GetNextFloat();
            // The offset is read as x then y; z stays 0.
            _offset = new Vector3(GetNextFloat(), GetNextFloat());
            // The type arrives as a string parameter and is converted with FightUtils.ToEnum.
            _type = FightCore.FightUtils.ToEnum<Type>(GetNextString());
            _parentCount = GetNextInt();
        }

        protected override void Execute()
        {
            base.Execute();

            // These are reset so that state from an earlier Execute on the same instance does not
            // carry into this run.
            _button = null;
            _targetTransform = null;
            _isRemoved = false;

            ButtonElement buttonElement = ButtonElement.Get(_scene, _buttonName);

            if (buttonElement != null)
            {
                _button = buttonElement.GetComponent<Button>();

                // Only button targets get a click hook, and PermaArrow skips it, so clicks leave
                // that arrow in place.
                if (_type == Type.ButtonArrow || _type == Type.WeakArrow)
                {
                    _button.onClick.AddListener(OnButtonClicked);
                }

                if (_type == Type.WeakArrow)
                {
                    // A WeakArrow also goes away when a popup starts opening or is asked to close,
                    // or when a loop closes or finishes opening.
                    EventAggregator.Register<OnPopupOpenStartedEvent>(OnPopupOpenStarted);
                    EventAggregator.Register<OnPopupCloseRequestedEvent>(OnPopupCloseRequested);
                    EventAggregator.Register<OnLoopCloseRequestedEvent>(OnLoopCloseRequested);
                    EventAggregator.Register<OnLoopOpenCompletedEvent>(OnLoopOpenCompleted);
                }

                // The arrow is created after _delay rather than immediately; a removal during the
                // wait is caught by the _isRemoved check in AddTo.
                DelayedCall.To(AddTo, _delay);
            }
            else
            {
                // Fallback for objects that are not buttons: any transform with this name. Such
                // targets get no removal hooks.
                Transform t = Utils.Find.FindAnything(_scene, _buttonName);
                
                if (t != null)
                {
                    _targetTransform = t;
                    DelayedCall.To(AddTo, _delay);
                }
                else
                {
                    Log.Warning("ShowArrowTutorialAction failed to find element: " + _buttonName + " in: " + _scene);
                }
            }
        }

        private void AddTo()
        {
            // The arrow was removed before the delay ran out, so no arrow is created.
            if (_isRemoved)
            {
                return;
            }

            if (_tutorialArrowPrefab == null)
            {
                _tutorialArrowPrefab = Resources.Load<TutorialArrow>(TutorialArrowPrefabId);
            }

            Transform parent = null;

            // A button sets both the parent and the target to its own transform; for other
            // objects, _targetTransform was set in Execute.
            if (_button != null)
            {
                parent = _button.transform;
                _targetTransform = _button.transform;
            }

            if (_targetTransform != null)
            {
                parent = _targetTransform;
            }

            // Walks up _parentCount levels; for example, 2 moves from the target to its
            // grandparent. Running out of ancestors logs a warning and stops.
            for (var i = 0; i < _parentCount; i++)
            {
                if (parent == null)
                {
                    Log.Warning("Too big parent count for ShowArrowTutorialAction: " + GetLogString());
                    return;
                }

                parent = parent.parent;
            }

            if (parent == null)
            {
                Log.Warning("Missing parent for ShowArrowTutorialAction: " + GetLogString());
                return;
            }

            if (_targetTransform == null)
            {
                Log.Warning("Missing _targetTransform for ShowArrowTutorialAction: " + GetLogString());
                return;
            }

            // The arrow is placed at the target's world position plus the offset but parented to
            // the chosen ancestor, so it moves with that ancestor.
            _arrow = Object.Instantiate(_tutorialArrowPrefab, _targetTransform.position + _offset, Quaternion.identity, parent);

            if (_arrow != null)
            {
                // This name is what HideArrowTutorialAction searches for to destroy the arrow.
                _arrow.gameObject.name = _buttonName + ArrowNameSuffix;

                _arrow.Click();
            }
            else
            {
                Log.Warning("Tutorial arrow cannot be added to " + _buttonName + " in " + _scene + " object not found");
            }
        }

        /// <summary>
        /// Each of the four WeakArrow hooks removes the arrow without looking at the event's
        /// contents.
        /// </summary>
        private void OnPopupOpenStarted(OnPopupOpenStartedEvent evt)
        {
            RemoveTutorialArrow();
        }

        private void OnPopupCloseRequested(OnPopupCloseRequestedEvent evt)
        {
            RemoveTutorialArrow();
        }

        private void OnLoopCloseRequested(OnLoopCloseRequestedEvent evt)
        {
            RemoveTutorialArrow();
        }

        private void OnLoopOpenCompleted(OnLoopOpenCompletedEvent evt)
        {
            RemoveTutorialArrow();
        }

        private void OnButtonClicked()
        {
            RemoveTutorialArrow();
        }

        private void RemoveTutorialArrow()
        {
            // Set first so that a pending AddTo is cancelled even when no arrow exists yet.
            _isRemoved = true;

            if (_type == Type.ButtonArrow || _type == Type.WeakArrow)
            {
                // The null-conditional is needed because targets that are not buttons never set
                // _button.
                _button?.onClick.RemoveListener(OnButtonClicked);
            }

            // These match the Register calls in Execute, which only WeakArrow makes.
            if (_type == Type.WeakArrow)
            {
                EventAggregator.Unregister<OnPopupOpenStartedEvent>(OnPopupOpenStarted);
                EventAggregator.Unregister<OnPopupCloseRequestedEvent>(OnPopupCloseRequested);
                EventAggregator.Unregister<OnLoopCloseRequestedEvent>(OnLoopCloseRequested);
                EventAggregator.Unregister<OnLoopOpenCompletedEvent>(OnLoopOpenCompleted);
            }

            // _arrow is null when AddTo has not run yet or returned early.
            if (_arrow != null)
            {
                Object.Destroy(_arrow.gameObject);
            }
        }
    }
}
