/*
 * Stores a per-id override flag for gachas, set from GachaOverrideRequestedEvent while the model
 * is subscribed between Init and Dispose. A change here publishes no follow-up event, so readers
 * must check GachaOverrided themselves.
 */
using System.Collections.Generic;
using DalleMex.CatsApplication;
using DalleMex.Common;
using DalleMex.Game;
using UnityEngine;

namespace DalleMex.Presentation
{
    public class GachaOverrider : PixelModel<PresentationContext>
    {
        public readonly Dictionary<int, bool> GachaOverrided;
        
        public GachaOverrider()
        {
            GachaOverrided = new Dictionary<int, bool>();
            // Ids 8 and 9 start as false; any other id is added only when a request arrives, and
            // indexer assignment overwrites an earlier value.
            GachaOverrided[8] = false;
            GachaOverrided[9] = false;
            
            Context.ModelsContainer.AddInitializable(this);
            Context.ModelsContainer.AddDisposable(this);
        }

        public override void Init()
        {
            Context.EventAggregator.Register<GachaOverrideRequestedEvent>(OnGachaOverrideRequestedHandler);
        }

        public override void Dispose()
        {
            Context.EventAggregator.Unregister<GachaOverrideRequestedEvent>(OnGachaOverrideRequestedHandler);
        }
        
        private void OnGachaOverrideRequestedHandler(GachaOverrideRequestedEvent evt)
        {
            GachaOverrided[(int)evt.GachaId] = evt.Override;
        }
        
        public struct GachaOverrideRequestedEvent : IEvent
        {
            public Gacha GachaId;
            public bool Override;
        }
    }
}
