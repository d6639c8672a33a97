// Stand-in for the native device dialog plug-in: the scene's "DialogManager" object logs each dialog and
// keeps its callback until the host answers (OpenDialogText and Answer are the stand-in's own, for the host).
using System;
using UnityEngine;

public class DialogManager : MonoBehaviour
{
    static DialogManager instance;
    string decide = "OK", cancel = "Cancel", close = "Close";
    Action<bool> callback;
    bool select;

    public static DialogManager Instance
    {
        get
        {
            if (instance == null) instance = GameObject.Find("DialogManager").GetComponent<DialogManager>();
            return instance;
        }
    }

    // The open dialog's text (title and message), null when none is open.
    public string OpenDialogText { get; private set; }

    public void SetLabel(string decide, string cancel, string close)
    {
        this.decide = decide;
        this.cancel = cancel;
        this.close = close;
    }

    public void ShowSubmitDialog(string message, Action<bool> callback) => Show(null, message, callback, false);

    public void ShowSubmitDialog(string title, string message, Action<bool> callback) => Show(title, message, callback, false);

    public void ShowSelectDialog(string message, Action<bool> callback) => Show(null, message, callback, true);

    void Show(string title, string message, Action<bool> callback, bool select)
    {
        OpenDialogText = title == null ? message : title + "\n" + message;
        this.callback = callback;
        this.select = select;
        Debug.Log("Dialog: " + OpenDialogText.Replace("\n", " ") + (select ? " [" + decide + " | " + cancel + "]" : " [" + close + "]"));
    }

    // Closes the open dialog and calls its callback: a submit dialog always answers true.
    public void Answer(bool yes)
    {
        if (OpenDialogText == null) return;
        Action<bool> cb = callback;
        bool result = !select || yes;
        OpenDialogText = null;
        callback = null;
        cb?.Invoke(result);
    }
}
