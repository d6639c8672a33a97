/*
 * Starts share intents for Twitter, Facebook and LINE through a Java activity object. The public
 * overloads funnel into _twitter, _line and facebook. Each of these stores the success callback on
 * UtilityManager, picks an image path and calls android_share. android_share invokes the
 * activity's IntentShare with a service id, text, path and a flag saying whether a callback is
 * waiting. The activity object is fetched once by static initializers when the class is first
 * used.
 */
using UnityEngine;
using System.Runtime.InteropServices;

namespace Solleren
{
    public class SocialPost
    {
        /// <summary>
        /// These are the service ids sent as IntentShare's first argument.
        /// </summary>
        private const int TWITTER_ID = 0;
        private const int FACEBOOK_ID = 1;
        private const int LINE_ID = 2;

        public delegate void CallbackFailure();

        public delegate void CallbackSuccess();

        [DllImport("__Internal")]
        private static extern void twitter_(string message);

        [DllImport("__Internal")]
        private static extern void twitterCallBack_(string message, CallbackSuccess callbackSuccess, CallbackFailure callbackFailure);

        [DllImport("__Internal")]
        private static extern void twitterImage_(string message, byte[] imageBuffer, uint imageBufferLength);

        [DllImport("__Internal")]
        private static extern void twitterImageCallBack_(string message, byte[] imageBuffer, uint imageBufferLength, CallbackSuccess callbackSuccess, CallbackFailure callbackFailure);

        [DllImport("__Internal")]
        private static extern void line_(string message);

        [DllImport("__Internal")]
        private static extern void facebook_(string message, string facebookURL);

        [DllImport("__Internal")]
        private static extern void facebookCallBack_(string message, CallbackSuccess callback, string facebookURL);

        [DllImport("__Internal")]
        private static extern void facebookImage_(string message, byte[] imageBuffer, uint imageBufferLength, string facebookURL);

        [DllImport("__Internal")]
        private static extern void facebookImageCallBack_(string message, byte[] imageBuffer, uint imageBufferLength, CallbackSuccess callback, string facebookURL);

        static AndroidJavaClass unityPlayer = new AndroidJavaClass("com.velnozo.lib.UnityPlayerCustomActivity");
        static AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

        public static void twitter(string message)
        {
            _twitter(message, null, null, null);
        }

        // 成功したらコールバック
        public static void twitter(string message, CallbackSuccess callbackSuccess, CallbackFailure callbackFailure)
        {
            _twitter(message, null, callbackSuccess, callbackFailure);
        }

        // 画像付き
        public static void twitter(string message, byte[] imageByte)
        {
            _twitter(message, imageByte, null, null);
        }

        // 画像付き+コールバック
        public static void twitter(string message, byte[] imageByte, CallbackSuccess callbackSuccess, CallbackFailure callbackFailure)
        {
            _twitter(message, imageByte, callbackSuccess, callbackFailure);
        }

        private static void _twitter(string message, byte[] imageByte, CallbackSuccess callbackSuccess, CallbackFailure callbackFailure)
        {
            // The callback is stored before the share starts and overwritten on every call, so
            // only the most recent share's success callback is kept; a null argument clears any
            // older one.
            UtilityManager.Instance.AndroidCallBack = callbackSuccess;

            string imagePath = string.Empty;
            // 画像付きの場合-----
            if (imageByte != null)
            {
                // The image bytes themselves are not forwarded. A non-null array only selects
                // UtilityManager's ShareFile path, while null leaves the path empty for a
                // text-only share.
                imagePath = UtilityManager.Instance.ShareFile;
            }
            android_share(TWITTER_ID, message, imagePath, callbackSuccess);
        }

        public static void line(string message)
        {
            _line(message);
        }

        private static void _line(string message)
        {
            // LINE shares never carry a callback, and clearing it here stops an earlier Twitter or
            // Facebook callback from lingering.
            UtilityManager.Instance.AndroidCallBack = null;
            android_share(LINE_ID, message, string.Empty, null);
        }

        public static void facebook(string message, byte[] imageByte, CallbackSuccess callback)
        {
            // シェア用のURL
            string facebookURL = "http://share.example/k/r";

            UtilityManager.Instance.AndroidCallBack = callback;

            string imagePath = string.Empty;
            if (imageByte != null)
            {
                imagePath = UtilityManager.Instance.ShareFile;
            }

            // The fixed share URL goes in the text slot and message is not sent; image handling
            // matches _twitter.
            android_share(FACEBOOK_ID, facebookURL, imagePath, callback);
        }

        private static void android_share(int shareId, string message, string imagePath, CallbackSuccess callback)
        {
            // The last IntentShare argument is true exactly when a success callback was supplied.
            // For example, twitter(message) sends false, and twitter(message, ok, fail) sends true
            // when ok is not null.
            if (callback == null)
            {
                currentActivity.Call("IntentShare", shareId, message, imagePath, false);
            }
            else if (callback != null)
            {
                currentActivity.Call("IntentShare", shareId, message, imagePath, true);
            }
        }
    }
}
