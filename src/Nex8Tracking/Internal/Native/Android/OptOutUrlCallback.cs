/*
 * Implements a Java callback interface in C# so the Java side can hand back the opt-out URL; the
 * wrapped action runs on the first report only, because it is cleared afterwards.
 */
using UnityEngine;
using System;

namespace Nex8Tracking.Internal.Native.Android {
internal class OptOutUrlCallback : AndroidJavaProxy
{
    private const string Nex8TrackerCallbackClassName = "net.nex8.tracking.android.Nex8Tracker$Callback";

    private Action<string> callback;

    public OptOutUrlCallback(Action<string> callback): base(Nex8TrackerCallbackClassName)
    {
        this.callback = callback;
    }

    void onGetOptoutUrl(string url)
    {
        if(callback != null) {
            callback.Invoke(url);
            callback = null;
        }
    }
}
}
