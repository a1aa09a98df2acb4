// Stands in for the PlayFab game service SDK (internal part): the session key of the signed-in player and the
// MonoBehaviour singleton whose coroutines the game borrows.
using UnityEngine;

namespace PlayFab.Internal
{
	/// <summary>
	/// One component of type T, created on its own object at first use.
	/// </summary>
	public class SingletonMonoBehaviour<T> : MonoBehaviour where T : SingletonMonoBehaviour<T>
	{
		private static T s_instance;

		public static T instance
		{
			get
			{
				if (s_instance == null)
				{
					s_instance = FindObjectOfType<T>() ?? new GameObject(typeof(T).Name).AddComponent<T>();
					DontDestroyOnLoad(s_instance.gameObject);
				}
				return s_instance;
			}
		}
	}

	public class PlayFabHttp : SingletonMonoBehaviour<PlayFabHttp>
	{
		/// <summary>
		/// The session ticket of the signed-in player; empty when signed out.
		/// </summary>
		internal static string AuthKey { get; private set; }

		public static void SetAuthKey(string authKey)
		{
			AuthKey = authKey;
		}
	}
}
