// Stand-in for the Facebook.Unity SDK's sign-in and sharing: init at once, a stand-in user, shares printed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity {

    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result);

    public interface ILoginResult {
        string Error { get; }
        AccessToken AccessToken { get; }
    }

    public interface IShareResult {
    }

    public class AccessToken {
        public string UserId { get; private set; }
        public string TokenString { get; private set; }

        internal AccessToken(string userId, string tokenString) {
            UserId = userId;
            TokenString = tokenString;
        }
    }

    public static class FB {
        private const string USER_ID = "standin-user";

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get; private set; }

        /// <summary>
        /// Completes at once and calls back before returning, unlike the SDK, whose init finishes
        /// asynchronously.
        /// </summary>
        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity, string authResponse) {
            IsInitialized = true;
            if (onInitComplete != null) {
                onInitComplete();
            }
        }

        public static void ActivateApp() {
        }

        /// <summary>
        /// Always succeeds as the stand-in user.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback) {
            IsLoggedIn = true;
            Host.Print("[facebook] logged in as " + USER_ID);
            if (callback != null) {
                callback(new Result { AccessToken = new AccessToken(USER_ID, "standin-token") });
            }
        }

        public static void FeedShare(string toId, Uri link, string linkName, string linkCaption, string linkDescription,
            Uri picture, string mediaSource, FacebookDelegate<IShareResult> callback) {
            Host.Print("[facebook] share: " + linkDescription + " " + link);
            if (callback != null) {
                callback(new Result());
            }
        }

        public static void LogOut() {
            IsLoggedIn = false;
            Host.Print("[facebook] logged out");
        }

        private class Result : ILoginResult, IShareResult {
            public string Error { get; set; }
            public AccessToken AccessToken { get; set; }
        }
    }
}
