/*
 * Stands in for the platform part of the standalone file browser (SFB): there is no native dialog,
 * so the open-file panel answers the path the host has set in SelectedFilePath. The other panels
 * answer as if cancelled. The extension filters are taken as a plain sequence, because their type
 * lives in the game's own copy of the SFB wrapper; they are not applied.
 */
using System.Collections;

namespace SFB
{
    public interface IStandaloneFileBrowser
    {
        string[] OpenFilePanel(string title, string directory, IEnumerable extensions, bool multiselect);
        string[] OpenFolderPanel(string title, string directory, bool multiselect);
        string SaveFilePanel(string title, string directory, string defaultName, IEnumerable extensions);
    }

    public class StandaloneFileBrowserHost : IStandaloneFileBrowser
    {
        /// <summary>
        /// The file the "user" picks; null or empty means the panel is cancelled.
        /// </summary>
        public static string SelectedFilePath { get; set; }

        public string[] OpenFilePanel(string title, string directory, IEnumerable extensions, bool multiselect)
        {
            return string.IsNullOrEmpty(SelectedFilePath) ? new string[0] : new[] { SelectedFilePath };
        }

        public string[] OpenFolderPanel(string title, string directory, bool multiselect)
        {
            return new string[0];
        }

        public string SaveFilePanel(string title, string directory, string defaultName, IEnumerable extensions)
        {
            return string.Empty;
        }
    }
}
