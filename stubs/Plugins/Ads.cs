// Stand-ins for the ad service (PlayHaven: shows nothing) and the Android package check (Facebook is
// not installed).
public class PlayHavenManager
{
	public static PlayHavenManager instance = new PlayHavenManager();
	public void ContentRequest(string placement) { }
}

public static class CheckFacebookIsInstalled
{
	public static bool checkPackageAppIsPresent(string package) { return false; }
}
