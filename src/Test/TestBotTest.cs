/*
 * Base class for one scripted test: subclasses queue steps with AddClick and AddDelay and then
 * call Execute. Execute walks the queue by index. Each action runs after its own Delay and then
 * calls back into ExecuteNextActon, either directly for a delay or after a successful click, so
 * the next step starts only when the current one has finished. A click looks for an active Button
 * under a named object, retries once if the button is missing, and sends a synthetic left click.
 * When the queue is used up the test reports to its TestBot; a button that cannot be found reports
 * a failure and ends the sequence. Init must run before Execute.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Utils;

// ReSharper disable once CheckNamespace
namespace DalleMex.Test
{
    public class TestBotTest
    {
        /// <summary>
        /// The retry budget for finding a button. After a first miss at 0.4, delayLeft is 0.1, so
        /// one retry follows 0.3 s later. A second miss leaves -0.2 and fails, giving two lookups
        /// in total.
        /// </summary>
        private const float WaitForButtonDelay = 0.4f;
        
        private TestBot _testBot;
        private int _actionIndex;
        private readonly List<Action> _actions = new List<Action>();

        public TestBotTest()
        {
            
        }

        public void Init(TestBot testBot)
        {
            _testBot = testBot;
        }

        protected void AddClick(string parent, string buttonName, float delay)
        {
            ButtonClick buttonClick = new ButtonClick();
            buttonClick.Parent = parent;
            buttonClick.ButtonName = buttonName;
            buttonClick.Delay = delay;
            _actions.Add(buttonClick);
        }
        
        protected void AddDelay(float delay)
        {
            DelayAction delayAction = new DelayAction();
            delayAction.Delay = delay;
            _actions.Add(delayAction);
        }

        public virtual void Execute()
        {
            // Set to -1 so that the first ExecuteNextActon lands on index 0.
            _actionIndex = -1;
            ExecuteNextActon();
        }
        
        public void ExecuteNextActon()
        {
            _actionIndex++;
            if (_actionIndex < _actions.Count)
            {
                // Each action's delay comes before the action itself. The index is read again when
                // the delayed call fires.
                DelayedCall.To(ExecuteNextActionDelayed, _actions[_actionIndex].Delay);
            }
            else
            {
                OnTestCompleted();
            }
        }

        private void ExecuteNextActionDelayed()
        {
            // The action has to call ExecuteNextActon, directly or through a click. Otherwise the
            // sequence stops here.
            _actions[_actionIndex].Execute(this);
        }
        
        private void OnButtonClicked()
        {
            ExecuteNextActon();
        }

        private void OnTestCompleted()
        {
            _testBot.OnTestCompleted(this);
        }
        
        private void OnTestFailed(string reason)
        {
            _testBot.OnTestFailed(this, reason);
        }
        
        public void ClickButton(ButtonClick buttonClick)
        {
            ClickButton(buttonClick.Parent, buttonClick.ButtonName, WaitForButtonDelay);
        }
     
        private void ClickButton(string parent, string buttonName, float maxDelay)
        {
            Button button = GetButton(parent, buttonName);
            if (button != null)
            {
                ClickButtonInternal(button);
            }
            else
            {
                // Each miss spends 0.3 s of the budget. The retry is scheduled with whatever
                // budget is left.
                float delayLeft = maxDelay - 0.3f;
                if (delayLeft <= 0)
                {
                    OnTestFailed("Failed to find Button: " + buttonName + " in: " + parent);
                    return;
                }
                DelayedCall.To(() => ClickButton(parent, buttonName, delayLeft), 0.3f);
            }
        }
        
        private Button GetButton(string parentName, string buttonName)
        {
            // GameObject.Find only returns active objects, so a hidden parent counts as not found.
            GameObject mainMenuButtons = GameObject.Find(parentName);
            if (mainMenuButtons != null)
            {
                GameObject buttonGo = mainMenuButtons.FindInChildren(buttonName);
                if (buttonGo != null)
                {
                    Button buttonComp = buttonGo.GetComponent<Button>();
                    // A button that exists but is inactive is treated as missing and retried.
                    if (buttonComp != null && buttonGo.activeInHierarchy)
                    {
                        return buttonComp;
                    }
                }
            }

            return null;
        }

        private void ClickButtonInternal(Button button)
        {
            // Calls the button's pointer handler directly, without an EventSystem. Button invokes
            // onClick only for a left click on an active, interactable button.
            button.OnPointerClick(new PointerEventData(null)
            {
                button = PointerEventData.InputButton.Left,
                clickCount = 1
            });

            // The sequence advances whether or not onClick actually ran.
            OnButtonClicked();
        }
    }
}
