/*
 * Registration dialog that adds a username, password and email to the current account through the
 * login manager, with the same close flow as the login dialog: success reports to the opener's
 * callback and fires Close, failure keeps the error message on screen, and Back reports failure
 * and closes.
 */
using System;

using NortaTec.Adventures.Signals;
using NortaTec.Core.Services;
using NortaTec.Core.Threading;
using NortaTec.Core.Extentions;

using Assets.ViewModels.Interfaces;

using UnityEngine;

public class UserRegisterOnlyViewModel : IDialogViewModel
{
	//- fields ------
	private Action<ActionAttemptResult> m_closeCallback;
	public UserRegisterOnlyViewModel(Action<ActionAttemptResult> callback)
	{
		Title = "Register With NortaTec";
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
	public void Register()
	{
		// All three fields are passed as entered; the result arrives in RegisterCallback.
		Provider.Get<ILoginManager>().AddUsernameAndPassword(RegisterCallback, Username, Password, Email);
	}
	public void Back()
	{
		// Back always reports a failed result, so an opener such as SettingsViewModel skips its
		// refresh.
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
			// The dialog stays open on failure so the input can be corrected, with Error showing
			// the message.
			Error = result.ErrorMessage;
		}
	}

	private void OnClose()
	{
		var handle = Close;
		if (handle != null)
		{
			handle(this, EventArgs.Empty);
		}
	}
}
