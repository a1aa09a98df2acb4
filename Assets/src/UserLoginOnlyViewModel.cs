/*
 * Login dialog that signs in with email and password through the login manager and reports the
 * outcome to the callback given by whoever opened it. On success the callback gets a success
 * result and Close fires; on failure the error message is kept for display and the dialog stays
 * open; Back reports failure and closes.
 */
using System;

using Assets.ViewModels.Interfaces;

using NortaTec.Core.Services;
using NortaTec.Core.Threading;
using NortaTec.Core.Extentions;

using UnityEngine;

public class UserLoginOnlyViewModel : IDialogViewModel
{
	//- fields ------
	private Action<ActionAttemptResult> m_closeCallback;
	public UserLoginOnlyViewModel(Action<ActionAttemptResult> callback)
	{
		Title = "Login With NortaTec";
		m_closeCallback = callback;
	}

	//- properties & events ------
	public event EventHandler Close;
	public string Title { get; private set; }
	public string Text { get; private set; }
	public string Username { get; set; }
	public string Password { get; set; }
	public string Email { get; set; }
	public string Error { get; set; }

	//- methods ------
	//--- commands ---
	public void Login()
	{
		// Username is not sent; only Email and Password go to the login manager, and the result
		// arrives in RegisterCallback.
		Provider.Get<ILoginManager>().LoginWithEmail(RegisterCallback, Email, Password);
	}
	public void Back()
	{
		m_closeCallback.TryExecute(ActionAttemptResult.FailResult());
		OnClose();
	}

	private void RegisterCallback(ActionAttemptResult result)
	{
		if (result.Success)
		{
			m_closeCallback.TryExecute(ActionAttemptResult.SuccessResult());
			OnClose();
		}
		else
		{
			Error = result.ErrorMessage;
		}
	}

	private void OnClose()
	{
		// The handler is copied to a local first so an unsubscribe between the check and the call
		// cannot leave it null.
		var handle = Close;
		if (handle != null)
		{
			handle(this, EventArgs.Empty);
		}
	}
}
