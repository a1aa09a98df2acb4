using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureLogs.LogEntries;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.AdventureRunner;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Core.Injection.Attributes;
using NortaTec.Core.OrderedState.Attributes;
using NortaTec.Core.OrderedState;
using System;
using System.Linq;
using NortaTec.Core.DataStore.Attributes;
using NortaTec.Core.DataStore;
using NortaTec.Core.DataStore.Enums;
using NortaTec.Core.DataStore.Services.Interfaces;
using NortaTec.Core.DataStore.Models.Queries;
using NortaTec.Core.DataStore.Models;

namespace NortaTec.Adventures.AdventureEvents
{
    public class RandomChoiceEventProcessor : AdventureEventProcessor<RandomChoiceEvent>
    {
        public override IAdventureEventResult Process(RandomChoiceEvent adventureChoiceEvent, IAdventureContext context)
        {
            var randomIndex = new Random().Next(0, adventureChoiceEvent.EventIds.Count);
            var nextEventId = adventureChoiceEvent.EventIds[randomIndex];
            var result = new RandomChoiceEventResult()
            {
                NextEventId = nextEventId
            };
            adventureChoiceEvent.Reset();
            context.Log.Record<RandomChoiceEventResult>(result);
            return result;
        }
    }
}
