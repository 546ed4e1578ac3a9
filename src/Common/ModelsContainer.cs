/*
 * Fans Init, Dispose and Tick out to registered models. Init and Dispose call each registered
 * item, then clear their list, so an item is called once per registration. Tickable additions and
 * removals are queued and applied only after the Tick loop finishes, so handlers can register or
 * unregister during a tick without changing the list being enumerated.
 */
namespace DalleMex.Common
{
    using System;
    using System.Collections.Generic;
    using CatsApplication;

    public class ModelsContainer : IDisposable, ITickable, IInitializable
    {
        #region Fields
        private readonly List<IDisposable> _disposables;
        private readonly List<IInitializable> _initializables;

        private readonly List<ITickable> _tickables;
        private readonly List<ITickable> _tickablesToRemove;
        private readonly List<ITickable> _tickablesToAdd;

        #endregion

        #region Methods

        public ModelsContainer()
        {
            this._disposables = new List<IDisposable>();
            this._tickables = new List<ITickable>();
            this._tickablesToRemove = new List<ITickable>();
            this._tickablesToAdd = new List<ITickable>();
            this._initializables = new List<IInitializable>();
        }

        public void AddInitializable(IInitializable initializable)
        {
            this._initializables.Add(initializable);
        }

        public void AddDisposable(IDisposable disposable)
        {
            this._disposables.Add(disposable);
        }

        public void AddTickable(ITickable tickable)
        {
            // Queued; the tickable is first called on the Tick after the one that applies the
            // queue.
            this._tickablesToAdd.Add(tickable);
        }

        public void RemoveTickable(ITickable tickable)
        {
            this._tickablesToRemove.Add(tickable);
        }

        public void RemoveAllTickables()
        {
            // Clears only the active list; queued additions are still applied on the next Tick.
            this._tickables.Clear();
        }

        public void Dispose()
        {
            foreach (IDisposable disposable in this._disposables)
            {
                disposable.Dispose();
            }

            this._disposables.Clear();
        }

        public void Tick()
        {
            foreach (ITickable tickable in this._tickables)
            {
                tickable.Tick();
            }

            // Removals are applied before additions. If the same tickable is added and removed in
            // one frame, the remove finds nothing and the add then inserts it, so it stays active.
            foreach (ITickable tickable in this._tickablesToRemove)
            {
                this._tickables.Remove(tickable);
            }

            this._tickablesToRemove.Clear();

            foreach (ITickable tickable in this._tickablesToAdd)
            {
                this._tickables.Add(tickable);
            }

            this._tickablesToAdd.Clear();
        }

        public void Init()
        {
            foreach (IInitializable initializable in this._initializables)
            {
                initializable.Init();
            }

            this._initializables.Clear();
        }
        #endregion
    }
}
