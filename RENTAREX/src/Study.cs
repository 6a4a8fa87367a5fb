/*
 * Holds one study of a patient, with its series keyed by UID and an event that passes a scroll
 * position on to linked studies. DoScroll adds each study it reaches to a shared list before it
 * raises OnScrollLinked, and ClearCrossSync detaches every subscriber.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RENTAREX
{
    [Serializable]
    public class Study
    {
        public string UID { get; private set; }
        public string Description { get; private set; }
        public Patient Patient { get; private set; }
        public Dictionary<string, Series> Series { get; private set; }

        public event Action<double, List<Study>> OnScrollLinked;
        public string date;
        public string timepoint;

        public Study(string UID, string description, Patient patient)
        {
            this.UID = UID;
            this.Description = description;
            this.Patient = patient;
            this.Series = new Dictionary<string, Series>();
        }

        // Retrieve specific series with given UID from dictionary
        public Series GetSeries(string UID)
        {
            this.Series.TryGetValue(UID, out Series series);
            return series;
        }

        public void DoScroll(double sliceLocation, List<Study> scrolledStudies)
        {
            // Study does not override Equals, so this is a reference check. Handlers that pass the
            // same list back through DoScroll therefore reach each study once, even around a
            // cycle.
            if (!scrolledStudies.Contains(this))
            {
                scrolledStudies.Add(this);
                OnScrollLinked?.Invoke(sliceLocation, scrolledStudies);
            }
        }

        public void ClearCrossSync()
        {
            if (OnScrollLinked != null)
            {
                // GetInvocationList returns an array snapshot, so removing delegates from the
                // event inside the loop is allowed.
                foreach (var d in OnScrollLinked.GetInvocationList())
                {
                    OnScrollLinked -= (Action<double, List<Study>>)d;
                }
            }
        }
    }
}
