/*
 * BardEventResult for BardTextEvent whose only constructor is parameterless and leaves BardText
 * unset.
 */
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class BardTextEventResult : BardEventResult<BardTextEvent>
    {
        public BardTextEventResult()
        { }
    }
}
