/*
 * Runs ILoader objects in ordered groups, one group at a time, driven by Tick. Load starts every
 * loader of group 0. Each Tick ticks the current group's loaders, and once none reports IsWorking
 * it either raises GroupLoadedEvent and starts the next group, or after the last group raises
 * AllLoadedEvent.
 */
using System.Collections.Generic;
using DalleMex.CatsApplication;

namespace DalleMex.Preloader
{
    public class Loaders : ITickable
    {
        public delegate void OnAllLoadedDelegate();
        public delegate void OnGroupLoadedDelegate(int groupId);

        bool _loading;
        int _currentLoadGroup;

        List<List<ILoader>> _loaders;

        public event OnAllLoadedDelegate AllLoadedEvent;
        public event OnGroupLoadedDelegate GroupLoadedEvent;

        void DispatchAllLoaded()
        {
            if (AllLoadedEvent == null)
            {
                return;
            }
            AllLoadedEvent();
        }

        void LoadGroup(int group)
        {
            _currentLoadGroup = group;
            foreach (var ldr in _loaders[group])
            {
                ldr.Load();
            }
        }

        public void Load(List<List<ILoader>> loaders)
        {
            _loaders = loaders;

            if (loaders != null && loaders.Count > 0)
            {
                _loading = true;

                LoadGroup(0);
            }
            else
            {
                DispatchAllLoaded();
            }
        }

        public void Tick()
        {
            if(!_loading)
            {
                return;
            }

            bool isWorking = false;
            foreach (var ldr in _loaders[_currentLoadGroup])
            {
                ldr.Tick();
                // The IsWorking call sits on the left of the OR, so it is made for every loader
                // even after one is found busy.
                isWorking = ldr.IsWorking() || isWorking;
            }

            // An empty group counts as finished on its first Tick.
            if (!isWorking)
            {
                // With groups [[A, B], [C]], GroupLoadedEvent(0) fires once A and B are idle, and
                // C starts. When C is idle AllLoadedEvent fires, so the last group gets no
                // GroupLoadedEvent.
                if (_currentLoadGroup == _loaders.Count - 1)
                {
                    _loading = false;
                    // This clears the very list passed to Load, because only its reference is
                    // kept.
                    _loaders.Clear();

                    DispatchAllLoaded();
                }
                else
                {
                    GroupLoadedEvent?.Invoke(_currentLoadGroup);
                    LoadGroup(_currentLoadGroup + 1);
                }
            }
        }
    }
}
