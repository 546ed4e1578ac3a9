/*
 * Builds every tutorial step from the definitions at construction and groups the steps by group
 * name. It then marks the groups the tutorial model reports as enabled and starts the flow by
 * firing either NewGameStartEvent or GameStartEvent on the presentation aggregator. Afterwards,
 * steps and groups are looked up by id and name. EnableGroup and DisableGroup send game commands
 * and update the in-memory group, while IsGroupEnabled reads the model on each call.
 */
using System;
using System.Collections.Generic;
using DalleMex.Common;
using DalleMex.Game;
using Shared.Utils;

namespace DalleMex.Presentation
{
    public class TutorialManager
    {
        private readonly Dictionary<string, TutorialAction> _tutorialActions;
        private readonly Dictionary<string, TutorialActionGroup> _groups;
        private readonly ITutorialModel _tutorialModel;
        private readonly IGameContext _gameContext;

        public TutorialManager(IGameContext gameContext, PresentationContext presentationContext, EventAggregator eventAggregator)
        {
            _tutorialActions = new Dictionary<string, TutorialAction>();
            _gameContext = gameContext;
            _groups = new Dictionary<string, TutorialActionGroup>();
            _tutorialModel = gameContext.TutorialModelReadOnly;

            var tutorialsDefData = gameContext.DefinitionsModel.TutorialDefModel.GetData();

            // Definitions are walked from last to first. Each step is initialized, and thus
            // subscribed if its parameters parse, before the start event below fires, so steps
            // triggered by game start hear it. Step ids must be unique, because Dictionary.Add
            // throws on a repeat.
            for (var i = tutorialsDefData.Tutorials.Count - 1; i >= 0; i--)
            {
                var tutorialDefData = tutorialsDefData.Tutorials[i];
                var id = tutorialDefData.group;

                var tutorialAction = TutorialActionFactory.CreateFromDefinition(tutorialDefData);
                if (tutorialAction == null)
                {
                    continue;
                }

                tutorialAction.Init(this, tutorialDefData, eventAggregator, presentationContext);
                if (!_groups.ContainsKey(id))
                {
                    _groups.Add(id, new TutorialActionGroup(id));
                }
                _groups[id].Add(tutorialAction);
                _tutorialActions.Add(tutorialDefData.id, tutorialAction);
            }
            
            var enabledTutorials = _tutorialModel.GetEnabledGroups();

            foreach (var enabledTutorialName in enabledTutorials)
            {
                if (_groups.ContainsKey(enabledTutorialName))
                {
                    _groups[enabledTutorialName].IsEnabled = true;
                }
                else
                {
                    Log.Warning("Player has finished a tutorial group that is not in definitions: " + enabledTutorialName);
                }
            }
            
            // Fake NewGameStart
            var data = tutorialsDefData.Tutorials[0];
            // The first definition's group decides the start event: if the model has that group
            // enabled, the session counts as a new game. This needs at least one definition, since
            // reading index 0 of an empty list throws.
            var tutorialGroup = data.group;
            if (_tutorialModel.IsGroupEnabled(tutorialGroup))
            {
                eventAggregator.Trigger(new NewGameStartEvent());
            }
            else
            {
                eventAggregator.Trigger(new GameStartEvent());
            }
        }
        
        public void EnableGroup(string groupName)
        {
            _gameContext.CommandProcessor.Process(new EnableTutorialGroupInput
            {
                GroupName = groupName
            }, false);
            // The command is sent before the lookup, so an unknown group name throws here after
            // the command has already been processed.
            _groups[groupName].Enable();
        }
        
        public void DisableGroup(string groupName)
        {
            _gameContext.CommandProcessor.Process(new DisableTutorialGroupInput
            {
                GroupName = groupName
            }, false);
            _groups[groupName].Disable();
        }

        public bool IsGroupEnabled(string groupName)
        {
            return _gameContext.TutorialModelReadOnly.IsGroupEnabled(groupName);
        }
        public void UnlockLocation(CoreLoop loopId)
        {
            // Matches by name: the CoreLoop value's name is looked up in Loop and that Loop's
            // integer value is sent. If no name matches, nothing is sent.
            foreach (var loop in Enum.GetValues(typeof(Loop)))
            {
                if (loop.ToString() != loopId.ToString())
                {
                    continue;
                }
                _gameContext.CommandProcessor.Process(new UnlockLocationInputData
                {
                    LoopId = (int)loop
                }, false);        
                return;
            }
        }

        public TutorialAction GetAction(string id)
        {
            if (_tutorialActions.ContainsKey(id))
            {
                return _tutorialActions[id];
            }
            Log.Warning("Missing tutorial action with id: " + id);
            return null;
        }
        
    }
}
