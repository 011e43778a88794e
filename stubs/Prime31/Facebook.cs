// Stand-in for Prime31's Facebook plugin: there is no session, and a login fails.
using System;

namespace Prime31
{
	public class P31Error { }
}

public static class FacebookAndroid
{
	public static bool isSessionValid() { return false; }
	public static void login() { if (FacebookManager.loginFailedEvent != null) FacebookManager.loginFailedEvent(new Prime31.P31Error()); }
}

public static class FacebookManager
{
	public static Action sessionOpenedEvent;
	public static Action<Prime31.P31Error> loginFailedEvent;
}
