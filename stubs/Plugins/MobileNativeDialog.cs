// Stand-in for the mobile native dialog plug-in (MobileNativeDialog): the yes/no dialog is printed and
// kept pending until the host answers it through Answer, which fires OnComplete.
using System;
using UnityEngine;

public enum MNDialogResult
{
    YES,
    NO
}

public class MobileNativeDialog
{
    // Stand-in only: the dialog awaiting an answer (a new dialog replaces it), or null.
    public static MobileNativeDialog Pending;

    public string Title, Message;

    public event Action<MNDialogResult> OnComplete;

    public MobileNativeDialog(string title, string message)
    {
        Title = title;
        Message = message;
        Pending = this;
        Host.Print("[Native dialog] " + title + ": " + message + " (YES/NO)");
    }

    // Stand-in only: the user's answer to the pending dialog.
    public static void Answer(MNDialogResult result)
    {
        MobileNativeDialog dialog = Pending;
        if (dialog == null)
        {
            return;
        }
        Pending = null;
        Host.Print("[Native dialog] " + result);
        if (dialog.OnComplete != null)
        {
            dialog.OnComplete(result);
        }
    }
}
