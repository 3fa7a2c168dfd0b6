using System.Collections.Generic;
using Facebook.Unity;
using System;
using UnityEngine;

public class UtilsFB {

    public delegate void FacebookShareDelegate();

    public static string UserId;
	public static string AccessToken;
	public static FacebookShareDelegate FeedShareFunction;

    private static bool canLogin;
    private static bool loginToFBFromOnGUI;
    private static bool feedShareFromOnGUI;

    /// <summary>
    /// Initialize FB.
    /// </summary>
    public static void Init() {
        if (!FB.IsInitialized) {
            canLogin = false;

            // FB inits async
            Init(OnInitComplete, OnHideUnity);
        }
    }

    /// <summary>
    /// Initializes FB asynchronously.
    /// </summary>
    /// <param name="OnInitComplete">On init complete.</param>
    /// <param name="OnHideUnity">On hide unity.</param>
    public static void Init(InitDelegate OnInitComplete, HideUnityDelegate OnHideUnity) {
        if (FB.IsInitialized) {
            OnInitComplete();
        }
        else {

            // FB inits async
            FB.Init(OnInitComplete, OnHideUnity, null);
        }
    }

    /// <summary>
    /// Method to process init completion.
    /// </summary>
    public static void OnInitComplete() {
        if (FB.IsInitialized) {
            canLogin = true;

            // Signal an app activation App Event
			FB.ActivateApp();
		}
    }

	/// <summary>
	/// Method to process hiding.
	/// </summary>
	public static void OnHideUnity(bool isGameShown) {
		if (!isGameShown) {

			// Pause the game
			Time.timeScale = 0;
		}

		else {

			// Resume the game
			Time.timeScale = 1;
		}
	}
	
	/// <summary>
	/// Must be called every OnGUI frame, since login and sharing are deferred here instead of
	/// running when requested.
	/// </summary>
	public static void OnGUI() {
		if (loginToFBFromOnGUI) {
			if (!FB.IsLoggedIn) {
				Debug.Log("not logged, logging");
				// The share waits until the login callback sets feedShareFromOnGUI, so it runs on
				// a later frame.
				CallFBLoginForPublish();
			}
			else {
				FeedShareFunction();
			}
			// Cleared whether or not login starts, so a login blocked by canLogin drops the share
			// request.
			loginToFBFromOnGUI = false;
		}
		
		else if (feedShareFromOnGUI) {
			FeedShareFunction();
			feedShareFromOnGUI = false;
		}
	}

    	/// <summary>
    	/// Share feed with FB.
    	/// </summary>
	public static void ShareFeedToFB(FacebookShareDelegate feedShareFunction) {
		// Only queues the share; nothing happens until OnGUI runs.
		FeedShareFunction = feedShareFunction;
		loginToFBFromOnGUI = true;	
	}

    /// <summary>
    /// Calls the FB login.
    /// </summary>

	public static void CallFBLogin(FacebookDelegate<ILoginResult> LoginCallback) {
        // Does nothing before OnInitComplete has run, so early taps are silently ignored.
        if (canLogin) {
            FB.LogInWithReadPermissions(new List<string>{ "public_profile" }, LoginCallback);
        }
	}
    
    /// <summary>
    /// Calls the FB login.
    /// </summary>
    public static void CallFBLoginForPublish() {
        if (canLogin) {
            // Only read permission is requested; the feed share goes through the SDK dialog.
            FB.LogInWithReadPermissions(new List<string>{ "public_profile" }, LoginCallbackForPublish);
        }
    }

    /// <summary>
    /// Method to handle Auth with FB.
    /// </summary>
    public static void LoginCallback(ILoginResult result) {
        if (result.Error != null)
        {
            Debug.LogError("Error Response:\n" + result.Error);
        }
        else if (FB.IsLoggedIn)
        {
            // Stored only on success; an error or a cancel leaves the previous values untouched.
            UserId = result.AccessToken.UserId;
            AccessToken = result.AccessToken.TokenString;

        }
        else
        {
            Debug.Log("FBLoginCallback: User canceled login");
        }
    }

    public static void LoginCallbackForPublish(ILoginResult result) {
		LoginCallback(result);
		if (FB.IsLoggedIn) {
			// A cancelled or failed login never sets this, so the queued share is dropped.
			feedShareFromOnGUI = true;
		}
	}

    /// <summary>
    /// Method to "Share feed with FB."
    /// </summary>
    public static void FeedShare(string linkUrl, string linkName, string linkCaption, string linkDescription,
        string imageUrl, FacebookDelegate<IShareResult> callback = null) {
        // new Uri throws on a null or relative URL.
        FB.FeedShare(string.Empty, new Uri(linkUrl), linkName, linkCaption, linkDescription, new Uri(imageUrl), string.Empty, callback);
    }

    /// <summary>
    /// Method to "Log Out of FB."
    /// </summary>
    public static void LogOut() {
        if (FB.IsLoggedIn) {
            FB.LogOut();
        }
    }
}
