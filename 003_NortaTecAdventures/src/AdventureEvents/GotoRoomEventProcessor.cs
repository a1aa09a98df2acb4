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
using NortaTec.Core.DataStore.Attributes;
using NortaTec.Core.DataStore;
using NortaTec.Core.DataStore.Enums;
using NortaTec.Core.DataStore.Services.Interfaces;
using NortaTec.Core.DataStore.Models.Queries;
using NortaTec.Core.DataStore.Models;

namespace NortaTec.Adventures.AdventureEvents
{
    public class GotoRoomEventProcessor : AdventureEventProcessor<GotoRoomEvent>
    {
        public override IAdventureEventResult Process(GotoRoomEvent adventureEvent, IAdventureContext context)
        {
            var adventureEventResult = new GotoRoomEventResult(adventureEvent);
            adventureEvent.Reset();
            context.Log.Record<GotoRoomEventResult>(adventureEventResult);
            return adventureEventResult;
        }
    }
}
