/*
 * File access with optional encryption: load, save or append strings, list files by pattern, and
 * read a file's last UTC write time.
 */
using System;

namespace NortaTec.Adventures.Data.DataPersistance.Interfaces {
	public interface IDataLoader {
		bool EnableEncryption { get; set; }
		string LoadFileAsString(string filename);
		void SaveStringToFile(string filename, string data);
		void AppendStringToFile(string filename, string data);
		string[] GetFileList(string path, string searchPattern);
		DateTime GetLastWriteTimeUtc(string path);
	}
}
