/*
 * Forwards static calls to the scene's MessageScript, which is found on first use and cached. Show
 * passes the text, button kind and alert kind to Message, and Dismiss closes the box. Handlers for
 * messageOk or messageCancel go onto the events of that script instance.
 */
using System;
using UnityEngine;

public enum MessageType
{
    None,
    OkCancel,
    YesNo,
    OnlyOk,
    OnlyCancel,
    Wait
}

public enum AlertType
{
    None,
    Info,
    Question,
    Warning
}

/// <summary>
/// Static face of the scene's MessageScript.
/// </summary>
public static class MessageBox
{
    private static MessageScript _messageScript;

    private static MessageScript Script
    {
        get
        {
            // Unity's == treats a destroyed component as null, so after its scene unloads the next
            // call searches again. With no MessageScript in the scene, FindObjectOfType gives null
            // and the forwarded call throws.
            if (_messageScript == null)
                _messageScript = UnityEngine.Object.FindObjectOfType<MessageScript>();
            return _messageScript;
        }
    }

    public static event Action messageOk
    {
        add { Script.messageOk += value; }
        remove { Script.messageOk -= value; }
    }

    public static event Action messageCancel
    {
        add { Script.messageCancel += value; }
        remove { Script.messageCancel -= value; }
    }

    public static void Show(string text, MessageType type, AlertType alert)
    {
        Script.Message(text, type, alert);
    }

    public static void ShowWaitMessage()
    {
        Show("Please wait...", MessageType.Wait, AlertType.None);
    }

    public static void ShowFailMessage()
    {
        Show("Operation failed. Please try again.", MessageType.OnlyOk, AlertType.Warning);
    }

    public static void Dismiss()
    {
        Script.Dismiss();
    }

    // A wait box with no buttons blocks input until DisableBlocker dismisses it.
    public static void EnableBlocker()
    {
        Show(string.Empty, MessageType.Wait, AlertType.None);
    }

    public static void DisableBlocker()
    {
        Dismiss();
    }
}
