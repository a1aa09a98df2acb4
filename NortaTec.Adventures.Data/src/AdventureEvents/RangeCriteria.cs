/*
 * Query criteria that each pair a NextEventId with a MeetsCriteria test on a float. Every test
 * returns false for NaN, since all comparisons with NaN are false.
 */
using System;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class SingleCriteria : IQueryCriteria
    {
        public float Value { get; set; }
        public int NextEventId { get; set; }
        
        public bool MeetsCriteria(float value)
        {
            // Uses an absolute tolerance of 1e-07; for magnitudes of 1 or more adjacent floats lie
            // further apart than that, so only exact equality passes, e.g. 3 matches 3 but not the
            // next float above it.
            return Math.Abs(value - Value) < 1e-07f;
        }
    }

    public class RangeCriteria : IQueryCriteria
    {
        public float Min { get; set; }
        public float Max { get; set; }
        public int NextEventId { get; set; }

        public bool MeetsCriteria(float value)
        {
            // Inclusive at both ends: Min 2, Max 5 accepts 2 and 5; if Min exceeds Max, nothing
            // matches.
            return Min <= value && Max >= value;
        }
    }

    public class GreaterThanCriteria : IQueryCriteria
    {
        public float Min { get; set; }
        public int NextEventId { get; set; }

        public bool MeetsCriteria(float value)
        {
            // Strict: Min 3 rejects 3 and accepts 3.1.
            return Min < value;
        }
    }

    public class LessThanCriteria : IQueryCriteria
    {
        public float Max { get; set; }
        public int NextEventId { get; set; }

        public bool MeetsCriteria(float value)
        {
            return Max > value;
        }
    }

    public class GreaterThanOrEqualCriteria : IQueryCriteria
    {
        public float Min { get; set; }
        public int NextEventId { get; set; }

        public bool MeetsCriteria(float value)
        {
            // Unlike GreaterThanCriteria, Min 3 accepts 3.
            return Min <= value;
        }
    }

    public class LessThanOrEqualCriteria : IQueryCriteria
    {
        public float Max { get; set; }
        public int NextEventId { get; set; }

        public bool MeetsCriteria(float value)
        {
            return Max >= value;
        }
    }
}
