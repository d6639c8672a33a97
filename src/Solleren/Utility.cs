/*
 * Converts the current screen size in pixels through the Java activity's px2Dip method and returns
 * the two results as a { width, height } float array; the activity is looked up once by static
 * initializers when the class is first used.
 */
using UnityEngine;
using System.Runtime.InteropServices;

namespace Solleren
{

    public static class Utility
    {

        [DllImport("__Internal")]
        private static extern int screenWidthPoint_();

        [DllImport("__Internal")]
        private static extern int screenHeightPoint_();

        static AndroidJavaClass unityPlayer = new AndroidJavaClass("com.velnozo.lib.UnityPlayerCustomActivity");
        static AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

        public static float[] screenPointsOrDip()
        {
            float width = currentActivity.Call<float>("px2Dip", (float)Screen.width);
            float height = currentActivity.Call<float>("px2Dip", (float)Screen.height);

            return new float[] { width, height };
        }
    }
}
