//▽▽▽ C# Wrapper ▽▽▽

namespace SFB
{
	/// <summary>
	/// Pairs a filter's display name with the extensions it matches; the params argument lets
	/// callers list extensions inline, as in new ExtensionFilter("Images", "png", "jpg").
	/// </summary>
	public struct ExtensionFilter
	{
		public string Name;
		public string[] Extensions;
		public ExtensionFilter(string filterName, params string[] filterExtensions)
		{
			Name = filterName;
			Extensions = filterExtensions;
		}
	}
	public class StandaloneFileBrowser
	{
		/// <summary>
		/// Created on the first call to GetPlatformWrapper and then shared by every panel method
		/// for the rest of the run.
		/// </summary>
		private static IStandaloneFileBrowser _platformWrapper = null;
		private static IStandaloneFileBrowser GetPlatformWrapper()
		{
			if (_platformWrapper == null)
			{
				_platformWrapper = new StandaloneFileBrowserHost();
			}

			return _platformWrapper;
		}

		public static string[] OpenFilePanel(string title, string directory, string extension, bool multiselect)
		{
			// A null or empty extension passes null filters on; otherwise one unnamed filter holds
			// the single extension, so "txt" becomes a filter with an empty Name and Extensions
			// {"txt"}.
			var extensions = string.IsNullOrEmpty(extension) ? null : new[] { new ExtensionFilter(string.Empty, extension) };
			return OpenFilePanel(title, directory, extensions, multiselect);
		}

		public static string[] OpenFilePanel(string title, string directory, ExtensionFilter[] extensions, bool multiselect)
		{
			return GetPlatformWrapper().OpenFilePanel(title, directory, extensions, multiselect);
		}

		public static string[] OpenFolderPanel(string title, string directory, bool multiselect)
		{
			return GetPlatformWrapper().OpenFolderPanel(title, directory, multiselect);
		}

		public static string SaveFilePanel(string title, string directory, string defaultName, string extension)
		{
			// Builds its filters the same way as the single-extension OpenFilePanel.
			var extensions = string.IsNullOrEmpty(extension) ? null : new[] { new ExtensionFilter(string.Empty, extension) };
			return SaveFilePanel(title, directory, defaultName, extensions);
		}

		public static string SaveFilePanel(string title, string directory, string defaultName, ExtensionFilter[] extensions)
		{
			return GetPlatformWrapper().SaveFilePanel(title, directory, defaultName, extensions);
		}
	}
}
