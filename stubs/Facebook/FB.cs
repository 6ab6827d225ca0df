// Stand-in for the Facebook SDK (FB, FBResult); the SDK's delegates are in the game's
// Facebook/Facebook.cs, so this compiles with the game. There is no Facebook here: Init completes
// at once, and a share answers with an error result.
using Facebook;
using NativeDialogModes;

public class FBResult
{
	public string Error { get; private set; }

	public FBResult(string error)
	{
		Error = error;
	}
}

public static class FB
{
	public static bool IsInitialized { get; private set; }

	public static class Mobile
	{
		public static ShareDialogMode ShareDialogMode { get; set; }
	}

	public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
	{
		IsInitialized = true;
		if (onInitComplete != null) onInitComplete();
	}

	public static void ShareLink(string contentUrl, string contentTitle, string contentDescription, string photoUrl, FacebookDelegate callback)
	{
		if (callback != null) callback(new FBResult("Facebook is not available"));
	}
}
