/*
 * Static helpers that instantiate the MessageBox prefab from Resources and configure its
 * MessageBoxController. The two-button Show overloads all route into one full overload, and the
 * one-button ShowSingle overloads into another. Shorter forms fill in doc text 1 as the title,
 * empty button labels (so icons show instead of text) and no close button. Each call creates a new
 * box, and the callbacks are stored on its controller until a button is pressed.
 */
using UnityEngine;

public class MessageBox
{
    public delegate void OnLeftCallback();
    public delegate void OnRightCallback();
    public delegate void OnCenterCallback();

    public static void ShowSingle(string message)
    {
        ShowSingle(DataManager.GetDocText(1), message);
    }

    public static void ShowSingle(string title, string message)
    {
        // A null center label shows the icon, and a null callback makes the center button only
        // close the box.
        ShowSingle(title, message, null, null, false);
    }

    public static void ShowSingle(string title, string message, string center, OnCenterCallback onCenter)
    {
        ShowSingle(title, message, center, onCenter, false);
    }

    public static void Show(string message, OnLeftCallback onLeft, OnRightCallback onRight)
    {
        Show(DataManager.GetDocText(1), message, onLeft, onRight);
    }

    public static void Show(string title, string message, OnLeftCallback onLeft, OnRightCallback onRight)
    {
        Show(title, message, string.Empty, string.Empty, onLeft, onRight, false);
    }

    public static void Show(string message, string left, string right, OnLeftCallback onLeft, OnRightCallback onRight)
    {
        Show(DataManager.GetDocText(1), message, left, right, onLeft, onRight, false);
    }

    public static void Show(string title, string message, string left, string right, OnLeftCallback onLeft, OnRightCallback onRight, bool showCloseBtn)
    {
        GameObject go = Resources.Load<GameObject>("Prefabs/MessageBox");
        GameObject messageBox = MonoBehaviour.Instantiate(go);

        if (messageBox != null)
        {
            MessageBoxController controller = messageBox.GetComponent<MessageBoxController>();
            controller.SetMessage(title, message, left, right, showCloseBtn);
            // Callbacks are read only when a button is clicked, so assigning them after SetMessage
            // is enough.
            controller.onLeft = onLeft;
            controller.onRight = onRight;
        }
    }

    public static void ShowSingle(string title, string message, string center, OnCenterCallback onCenter, bool showCloseBtn)
    {
        GameObject go = Resources.Load<GameObject>("Prefabs/MessageBox");
        GameObject messageBox = MonoBehaviour.Instantiate(go);

        if (messageBox != null)
        {
            MessageBoxController controller = messageBox.GetComponent<MessageBoxController>();
            controller.SetSingleMessage(title, message, center, showCloseBtn);
            controller.onCenter = onCenter;
        }
    }
}
