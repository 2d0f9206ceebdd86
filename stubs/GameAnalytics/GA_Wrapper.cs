// Stand-in for the GameAnalytics SDK's wrapper: progression events are kept in a list and sent nowhere.
using System.Collections.Generic;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus { Undefined, Start, Complete, Fail }
}

namespace GameAnalyticsSDK.Wrapper
{
    public static class GA_Wrapper
    {
        public class ProgressionEvent
        {
            public GAProgressionStatus status;
            public string progression01, progression02, progression03;
            public int? score;
            public IDictionary<string, object> fields;
        }

        public static readonly List<ProgressionEvent> events = new List<ProgressionEvent>();

        public static void AddProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, IDictionary<string, object> fields)
        {
            events.Add(new ProgressionEvent { status = progressionStatus, progression01 = progression01, progression02 = progression02, progression03 = progression03, fields = fields });
        }

        public static void AddProgressionEventWithScore(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, int score, IDictionary<string, object> fields)
        {
            events.Add(new ProgressionEvent { status = progressionStatus, progression01 = progression01, progression02 = progression02, progression03 = progression03, score = score, fields = fields });
        }
    }
}
