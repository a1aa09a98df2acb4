/*
 * Finds the bard scripts stored for an adventure and produces a bard's text retelling of an
 * adventure log. Initialize must run before GetBardsForAdventure, which reads scripts from the
 * adventure's bards folder through the stored persistence system.
 */
using System.Collections.Generic;

using NortaTec.Core.Services;

using NortaTec.Adventures.Data.AdventureLogs.Interfaces;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Data.DataPersistance;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Systems.BardsRetelling.Interfaces;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;

namespace NortaTec.Adventures.Systems.BardsRetelling
{
	public class BardsSystem : IBardRetellingSystem
	{
		private IDataPersistanceSystem m_dataPersistanceSystem;

		public void Initialize(IDataPersistanceSystem dataPersistanceSystem)
		{
			m_dataPersistanceSystem = dataPersistanceSystem;
		}

		public IList<BardScript> GetBardsForAdventure(Adventure adventure)
		{
			return m_dataPersistanceSystem.LoadBardScriptsInPath(adventure.BardsFolderPath);
		}

		public string Retell(BardScript bard, IAdventureLog adventureLog)
		{
			// A fresh context per call means its entry index and text buffer start empty, so each
			// retelling covers the whole log.
			var context = new BardsRetellingContext
			{
				Bard = bard,
				AdventureLog = adventureLog
			};

			return context.Retell();
		}

	}
}
