// Stands in for the PlayFab game service SDK (settings and errors): where the title file is found, the title
// and device ids, and the error type and codes the game's code reads.
using System;
using System.IO;
using System.Runtime.CompilerServices;

// Only the tests may raise a virtual-currency balance (TitleService.SetBalance).
[assembly: InternalsVisibleTo("Assets.Tests")]

namespace PlayFab
{
	public static class PlayFabSettings
	{
		public const string TitleFileVariable = "NORTATEC_TITLE_FILE";

		private static string s_titleId;
		private static string s_deviceUniqueIdentifier;

		/// <summary>
		/// The title file set by the host; the environment variable NORTATEC_TITLE_FILE comes first, and without
		/// either the file is TitleContent/Title.json beside the program.
		/// </summary>
		public static string TitleFilePath { get; set; }

		public static string TitleFile
		{
			get
			{
				return Environment.GetEnvironmentVariable(TitleFileVariable)
					?? TitleFilePath
					?? Path.Combine(AppContext.BaseDirectory, "TitleContent", "Title.json");
			}
		}

		/// <summary>
		/// The title id of the title file unless set.
		/// </summary>
		public static string TitleId
		{
			get { return s_titleId ?? Internal.TitleService.TitleId; }
			set { s_titleId = value; }
		}

		public static string DeviceUniqueIdentifier
		{
			get { return s_deviceUniqueIdentifier ?? UnityEngine.SystemInfo.deviceUniqueIdentifier; }
			set { s_deviceUniqueIdentifier = value; }
		}
	}

	public class PlayFabError
	{
		public PlayFabErrorCode Error { get; set; }

		public string ErrorMessage { get; set; }

		public override string ToString()
		{
			return Error + ": " + ErrorMessage;
		}
	}

	public enum PlayFabErrorCode
	{
		UnknownError,
		InvalidParams,
		InvalidTitleId,
		EmailAddressNotAvailable,
		InvalidEmailAddress,
		UsernameNotAvailable,
		InvalidUsername,
		InvalidPassword,
		AccountNotFound,
		AccountBanned,
		InvalidUsernameOrPassword,
		NoRemainingUses,
		ItemNotFound,
		WrongVirtualCurrency,
		WrongPrice,
		InsufficientFunds,
		CharacterNotFound
	}
}
