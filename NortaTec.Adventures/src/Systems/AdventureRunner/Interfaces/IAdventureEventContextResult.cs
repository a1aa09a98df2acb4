/*
 * Reports whether a child context completed and which room id comes next.
 */
namespace NortaTec.Adventures.Systems.AdventureRunner.Interfaces
{
    public interface IAdventureEventContextResult
    {
        bool Completed { get; }
        string NextRoomId { get; }

    }
}
