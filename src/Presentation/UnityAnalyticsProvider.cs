/*
 * Sends level_start and level_up custom events to Unity Analytics, each with one level_index
 * parameter. One dictionary per event is created with its key up front and overwritten on every
 * call.
 */
using System.Collections.Generic;
using UnityEngine.Analytics;

namespace DalleMex.Presentation {
    public class UnityAnalyticsProvider : IAnalyticsProvider {
        public UnityAnalyticsProvider() {
            // Field initializers run before this body, so both dictionaries exist even though they
            // are declared further down.
            _stageStartParams.Add("level_index", 0);
            _levelUpParams.Add("level_index", 0);
        }

        public void CampaignStageStart(int id) {
            // Only the value is replaced, so the same dictionary instance is passed on every call.
            _stageStartParams["level_index"] = id;
            Analytics.CustomEvent("level_start", _stageStartParams);   
        }

        public void PlayerLevelUp(int id) {
            _levelUpParams["level_index"] = id;
            Analytics.CustomEvent("level_up", _levelUpParams);
        }

        private readonly Dictionary<string, object> _stageStartParams = new Dictionary<string, object>();
        private readonly Dictionary<string, object> _levelUpParams = new Dictionary<string, object>();
    }
}
