/*
 * Static signals, each publishing one updated value: a bool flag, a string, an int interval, or a
 * DateTime for the named kind of data. Each is independent, so listeners subscribe only to what
 * they need.
 */
using System;
using NortaTec.Core.Signals;

namespace NortaTec.Adventures.Signals
{
    public static class HeartbeatSignals
    {
        public static Signal<bool> HeartbeatOnlineUpdated = new Signal<bool>();
        public static Signal<string> IpIdUpdated = new Signal<string>();
        public static Signal<int> HeartbeatIntervalUpdated = new Signal<int>();
        public static Signal<DateTime> MetaDataUpdated = new Signal<DateTime>();
        public static Signal<DateTime> SoundbanksUpdated = new Signal<DateTime>();
        public static Signal<DateTime> StoreDataUpadated = new Signal<DateTime>();
        public static Signal<string> PlayWithHeartsTiersUpdated = new Signal<string>();
    }
}
