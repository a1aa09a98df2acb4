/*
 * A cloneable test of whether an adventure object meets a criterion.
 */
namespace NortaTec.Adventures.Data.AdventureModels
{
    public interface IItemCriteria
    {
        IItemCriteria Clone();
        bool MeetsCriteria(AdventureObject target);
    }
}
