/*
 * Offers a LoginWithCustomID method that returns at once without invoking either callback.
 */
using System;
using GameSparks.Api;

public class ServerWrapper
{
	public ServerWrapper()
	{
	}

	public void LoginWithCustomID(Zaltavik.LoginWithCustomIDRequest request, Action<Zaltavik.LoginResult> resultCallback, Action<string> errorCallback = null)
	{
	}
}
