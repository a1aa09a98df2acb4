/*
 * Hides the start screen once the app signals that it is initialized, by fading the screen out and
 * then deactivating its object. The logout and auto-login handlers reverse or repeat that fade.
 * Destroying this component dispatches the shutdown signal.
 */
using NortaTec.Core.Signals;
using UnityEngine;

	public class LoginManagerHook : MonoBehaviour
	{
		public Fader StartViewFader;

		void Start()
		{
			ApplicationSignals.ApplicationInitialized.AddListener(ApplicationInitializedHandler);
		}

		void ApplicationInitializedHandler()
		{
			StartViewFader.OnFadeComplete.AddListener(FadeInComplete);
			StartViewFader.BeginFade();
		}

		void UserLoggedOutHandler()
		{
			if (StartViewFader != null)
			{
				StartViewFader.gameObject.SetActive(true);
				StartViewFader.ReverseFade();
			}
		}

		void UserLoggedInHandler(bool autoLogin)
		{
			if (autoLogin && StartViewFader != null)
			{
				StartViewFader.OnFadeComplete.AddListener(FadeInComplete);
				StartViewFader.BeginFade();
			}
		}

		void FadeInComplete()
		{
			// The listener is added before each fade, so removing it here stops a later fade from
			// running this handler twice.
			StartViewFader.OnFadeComplete.RemoveListener(FadeInComplete);
			StartViewFader.gameObject.SetActive(false);
		}

		public void OnDestroy()
		{
			ApplicationSignals.ApplicationShutdown.Dispatch();
		}
	}
