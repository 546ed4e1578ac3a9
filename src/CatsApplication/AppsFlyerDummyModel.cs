/*
 * Implements IAppsFlyerModel and IDisposable with members that do nothing, so Start, TrackPurchase
 * and Dispose have no effect.
 */
using System;

namespace DalleMex.CatsApplication
{
    public class AppsFlyerDummyModel : IAppsFlyerModel, IDisposable
    {
        public AppsFlyerDummyModel()
        {}
        
        public void Dispose()
        {}

        public void Start()
        {
            
        }
        
        public void TrackPurchase(string contentId, string revenue, string currency)
        {
            
        }
    }
}
