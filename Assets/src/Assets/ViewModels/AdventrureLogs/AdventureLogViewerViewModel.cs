/*
 * Holds the adventure log listing for a log viewer. The constructor stores the log system and
 * fills LogFiles from it at once, so the list shows the logs present when the view model is
 * created.
 */
using System.Collections.Generic;
using NortaTec.Adventures.Data.AdventureLogs;
using NortaTec.Adventures.Data.AdventureLogs.Interfaces;

namespace Assets.ViewModels.AdventrureLogs
{
	public class AdventureLogViewerViewModel
	{
		#region Fields

		private readonly IAdventureLogSystem m_adventureLog;

		#endregion

		#region Constructor

		public AdventureLogViewerViewModel(IAdventureLogSystem adventureLog)
		{
			m_adventureLog = adventureLog;

			RefreshLogFiles();
		}

		#endregion

		#region Properties

		public IList<AdventureLogFileInfo> LogFiles { get; private set; }

		#endregion

		#region Methods

		private void RefreshLogFiles()
		{
			// The returned list is stored as it is, and nothing here refreshes it again after
			// construction.
			LogFiles = m_adventureLog.GetAdventureLogListing();
		}

		#endregion
	}
}
