/*
 * Describes one tutorial step row and the table wrapper over its list. A row carries a group,
 * trigger fields and an action with up to eight string parameters. Parse turns the raw columns
 * into the Parameters list and the Trigger enum.
 */
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    [System.Serializable]
    public class TutorialDefData : Definition, IDefItem
    {
        public string id;

        public int def_id;

        public string group;

        public string trigger_type;

        public string trigger_id;

        public string trigger_value;

        public float trigger_delay;

        public int trigger_count;

        public string action;

        public string action_id;

        public string p1;

        public string p2;

        public string p3;

        public string p4;

        public string p5;

        public string p6;

        public string p7;

        public string p8;

        public System.Collections.Generic.List<string> Parameters;

        public TutorialTrigger Trigger;

        public TutorialDefData()
        {
        }

        public string Id { get { return id; } }

        public int DefId { get { return def_id; } }

        /// <summary>
        /// Parameters always holds exactly eight entries in p1 to p8 order, so index 0 is p1. Null,
        /// empty or whitespace-only values become an empty string: p2 "  " gives Parameters[1] ==
        /// "".
        /// </summary>
        public void Parse()
        {
            Parameters = new System.Collections.Generic.List<string>
            {
                !string.IsNullOrWhiteSpace(p1) ? p1 : string.Empty,
                !string.IsNullOrWhiteSpace(p2) ? p2 : string.Empty,
                !string.IsNullOrWhiteSpace(p3) ? p3 : string.Empty,
                !string.IsNullOrWhiteSpace(p4) ? p4 : string.Empty,
                !string.IsNullOrWhiteSpace(p5) ? p5 : string.Empty,
                !string.IsNullOrWhiteSpace(p6) ? p6 : string.Empty,
                !string.IsNullOrWhiteSpace(p7) ? p7 : string.Empty,
                !string.IsNullOrWhiteSpace(p8) ? p8 : string.Empty
            };

            // A missing trigger_type is logged with the row id, but ToEnum is still called below.
            if (string.IsNullOrEmpty(trigger_type))
            {
                Log.Error<string>("ToEnum doesn't support null value! TutorialDefData id=" + id);
            }

            Trigger = Shared.Utils.ExtensionMethods.ToEnum<TutorialTrigger>(trigger_type);
        }
    }

    [System.Serializable]
    public struct TutorialsDefData : DefData<TutorialDefData>
    {
        public System.Collections.Generic.List<TutorialDefData> Tutorials;

        public System.Collections.Generic.List<TutorialDefData> Data
        {
            get
            {
                return Tutorials;
            }
            set
            {
                Tutorials = value;
            }
        }
    }
}
