using NortaTec.Adventures.Data.AdventureModels;

namespace Assets.ViewModels.AdventureRunner
{
    public partial class AdventureViewModel
    {
        #region Room Navigation

        /// <summary>
        /// Shows the room screen of the current adventure, built on the first room and reused
        /// until the adventure ends.
        /// </summary>
        private void NavigatedToRoom(Room room)
        {
            if (m_roomViewModel == null)
            {
                m_roomViewModel = new AdventureRoomViewModel(m_currentAdventure);
            }

            m_roomViewModel.UpdateRoom(room);
            CurrentRoomViewModel = m_roomViewModel;
        }

        #endregion Room Navigation
    }
}
