/*
 * A single static signal carrying a string together with a string-keyed dictionary of values, for
 * any listener to subscribe to.
 */
using System.Collections.Generic;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Core.Signals;

namespace NortaTec.Adventures.Signals
{
    public static class AnalyticsSignals
    {
        public static Signal<string, Dictionary<string, object>> GenericEvent = new Signal<string, Dictionary<string, object>>();
    }
}
