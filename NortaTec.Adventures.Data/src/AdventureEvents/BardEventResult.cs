/*
 * Abstract generic base that adds a settable BardText string to AdventureEventResult<T> for
 * results implementing IBardEventResult.
 */
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public abstract class BardEventResult<T> : AdventureEventResult<T>, IBardEventResult
    {
        public string BardText { get; set; }
    }
}
