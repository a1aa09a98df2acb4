using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using NortaTec.Adventures.Data.DataPersistance;
using NortaTec.Core.ErrorHandling;
using UnityEngine;

namespace Assets.Utilities
{
	public class UnityDataLoader : FileSystemDataLoader
	{
		#region Constructors

		public UnityDataLoader()
		{ }

		#endregion

		#region Overrides of FileSystemDataLoader

		/// <summary>
		/// Loads a file as a string.
		/// </summary>
		/// <param name="filename"></param>
		/// <returns></returns>
		public override string LoadFileAsString(string filename)
		{
			using (UsableProfileTimer.Create(String.Format("LoadFileAsString: {0}", filename)))
			{
				if (filename.Contains("://"))
				{
					Debug.Log("Loading WWW string: " + filename);
					try
					{
						var www = new WWW(filename);

						while (!www.isDone) { }

						string jsonString;

						if (EnableEncryption)
						{
							jsonString = SecurityProvider.Read(www.bytes);

							if (jsonString == null)
							{
								if (AllowPlainTextRetry)
								{
									jsonString = DecodeTextData(www);
								}
								else
								{
									throw new Exception("Unable to read secure file");
								}
							}
						}
						else
						{
							jsonString = DecodeTextData(www);
						}

						Debug.Log("Loading WWW string: " + jsonString.Length);

						return jsonString;
					}
					catch (Exception ex)
					{
						Debug.Log("Error Loading WWW string: " + ex);
						throw;
					}
				}

				Debug.Log("Loading file string: " + filename);

				return base.LoadFileAsString(filename);
			}
		}

		private string DecodeTextData(WWW www)
		{
			if (www.bytes.Length >= 3 && www.bytes[0] == 239 && www.bytes[1] == 187 && www.bytes[2] == 191)
			{
				return Encoding.UTF8.GetString(www.bytes, 3, www.bytes.Length - 3);
			}
			if (www.bytes.Length >= 2 && www.bytes[0] == 255 && www.bytes[1] == 254)
			{
				return Encoding.Unicode.GetString(www.bytes, 2, www.bytes.Length - 2);
			}
			return www.text;

		}

		/// <summary>
		/// Gets a list of files in a directory.
		/// </summary>
		/// <param name="path"></param>
		/// <param name="fileExt"></param>
		/// <returns></returns>
		public override string[] GetFileList(string path, string fileExt)
		{
			if (path.Contains("://"))
			{
				var filenames = new List<string>();
				var jarPrefix = String.Format("jar:file://{0}!/", Application.dataPath);
				var partialPath = path.Substring(jarPrefix.Length);

				Debug.Log("GetFileList in Zip for: " + path);
				Debug.Log("GetFileList in Zip Data Path: " + Application.dataPath);
				Debug.Log("GetFileList in Zip Jar Path: " + jarPrefix);
				Debug.Log("GetFileList in Zip Partial Path: " + partialPath);

				using (var zipFile = new ZipFile(Application.dataPath))
				{
					foreach (ZipEntry entry in zipFile)
					{
						// Ignore directories, return only files.
						if (entry.IsFile)
						{
							// Check for the partial path in the name of the file.
							if (entry.Name.StartsWith(partialPath))
							{
								// Strip off the partial path.
								string filename = entry.Name.Substring(partialPath.Length + 1);

								// If the file has any folder path separators, it is in a folder so we skip it.
								if (filename.Contains("\\") || filename.Contains("/"))
								{
									Debug.Log("File Skipped: " + filename);
									continue;
								}

								// Check for the file extension and add it to the list.
								if (Path.GetExtension(filename).Equals(fileExt))
								{
									// Build back up the full path so we can use it to load it later.
									var fullFilename = Path.Combine(path, filename);

									filenames.Add(fullFilename);
									Debug.Log("File Added: " + fullFilename);
								}
								else
								{
									Debug.Log("File Skipped for ext: " + filename);
								}
							}
						}
					}
				}
				Debug.Log("Files Found: " + filenames.Count);

				return filenames.ToArray();
			}

			return base.GetFileList(path, "*" + fileExt);
		}

		#endregion
	} 
}
