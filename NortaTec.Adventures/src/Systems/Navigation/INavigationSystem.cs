/*
 * Declares room navigation through a settable next room id and an Update call.
 */
namespace NortaTec.Adventures.Systems.Navigation
{
    public interface INavigationSystem
    {
        void SetNextRoomId(string roomId);
        void Update();
    }
}
