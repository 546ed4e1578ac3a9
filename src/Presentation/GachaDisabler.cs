/*
 * Keeps a per-id enabled flag for free gachas and republishes each change. A
 * FreeGachaLockChangeRequestedEvent stores the flag under the gacha id and then triggers
 * FreeGachaLockChangedEvent with the same values. Listeners that read GachaEnabled on the second
 * event therefore already see the new value.
 */
using System.Collections.Generic;
using DalleMex.CatsApplication;
using DalleMex.Common;
using DalleMex.Game;
using UnityEngine;

namespace DalleMex.Presentation
{
    public class GachaDisabler : PixelModel<PresentationContext>
    {
        public readonly Dictionary<int, bool> GachaEnabled;
        
        public GachaDisabler()
        {
            GachaEnabled = new Dictionary<int, bool>();
            // Ids 1 and 2 start enabled; other ids are absent until a request sets them, so
            // reading them with the indexer throws KeyNotFoundException.
            GachaEnabled[1] = true;
            GachaEnabled[2] = true;
            
            Context.ModelsContainer.AddInitializable(this);
            Context.ModelsContainer.AddDisposable(this);
        }

        public override void Init()
        {
            Context.EventAggregator.Register<FreeGachaLockChangeRequestedEvent>(OnFreeGachaLockChangedHandler);
        }

        public override void Dispose()
        {
            Context.EventAggregator.Unregister<FreeGachaLockChangeRequestedEvent>(OnFreeGachaLockChangedHandler);
        }
        
        private void OnFreeGachaLockChangedHandler(FreeGachaLockChangeRequestedEvent evt)
        {
            // Indexer assignment both adds a new id and overwrites an existing one.
            GachaEnabled[(int)evt.GachaId] = evt.Enabled;
            Context.EventAggregator.Trigger(new FreeGachaLockChangedEvent {GachaId = evt.GachaId, Enabled = evt.Enabled});
        }
        
        public struct FreeGachaLockChangeRequestedEvent : IEvent
        {
            public Gacha GachaId;
            public bool Enabled;
        }
        
        public struct FreeGachaLockChangedEvent : IEvent
        {
            public Gacha GachaId;
            public bool Enabled;
        }
    }
}
