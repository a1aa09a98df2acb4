using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.DataPersistance.Interfaces {
	public interface IBaseDataPersistanceSystem {
		string ApplicationVersion { get; }
		// path that data files are stored in
		string PersistanceDataPath { get; }

		// paths that come with the game, read-only
		string StreamingDataPath { get; }
	}
}
