/*
 * Collects the tutorial actions that share one group name. Enable restores every action's trigger
 * count to its definition default so the group's steps can fire again.
 */
using System.Collections.Generic;

namespace DalleMex.Presentation
{
    public class TutorialActionGroup
    {
        public readonly string Name;
        public readonly List<TutorialAction> Actions;
        /// <summary>
        /// Set by the manager from the saved enabled groups, though firing checks the tutorial
        /// model instead.
        /// </summary>
        public bool IsEnabled;

        public TutorialActionGroup(string name)
        {
            Name = name;
            Actions = new List<TutorialAction>();
        }

        public void Add(TutorialAction tutorialAction)
        {
            Actions.Add(tutorialAction);
        }

        public void Enable()
        {
            foreach (var action in Actions)
            {
                action.SetDefaultTriggerCount();
            }
        }

        public void Disable()
        {
        }
    }
}
