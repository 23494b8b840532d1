/*
 * Keeps one scene instance in a static field so static calls can show a modal message, show a bare
 * dimmed overlay, or hide it. Init must run first; until then, or after ClearStaticData, every
 * static call returns without doing anything. The OK handler hides the overlay and then runs the
 * callback stored by the last ShowModal.
 */
using System;
using UnityEngine;

public class GuiMessageBox : MonoBehaviour
{
    public UILabel message_label;

    public GameObject message_box;

    private Action OnClickOKDelegate;

    /// <summary>
    /// Set by Init and cleared by ClearStaticData; each static method checks it for null before
    /// touching the scene.
    /// </summary>
    private static GuiMessageBox s_instance = null;

    public void Init()
    {
        s_instance = this;
    }

    public static void ClearStaticData()
    {
        s_instance = null;
    }

    public static void ShowModal(string _message_text)
    {
        ShowModal(_message_text, null);
    }

    public static void ShowModal(string _message_text, Action _OnClickOKDelegate)
    {
        if (s_instance == null)
        {
            return;
        }

        s_instance.message_box.SetActive(true);
        s_instance.message_label.text = _message_text;
        // A null delegate, as the one-argument overload passes, clears any callback left over from
        // an earlier message.
        s_instance.OnClickOKDelegate = _OnClickOKDelegate;

        s_instance.gameObject.SetActive(true);
    }

    public static void ShowModalDimed()
    {
        if (s_instance == null)
        {
            return;
        }

        // Shows the overlay with the message panel hidden, so the screen is blocked without a
        // message or an OK button.
        s_instance.message_box.SetActive(false);
        s_instance.gameObject.SetActive(true);
    }

    public static void HideModalDimed()
    {
        if (s_instance == null)
        {
            return;
        }

        s_instance.gameObject.SetActive(false);
    }

    /// <summary>
    /// The box is hidden before the callback runs, so a callback that calls ShowModal again
    /// shows the next message.
    /// </summary>
    public void OnClickOK()
    {
        gameObject.SetActive(false);

        if (OnClickOKDelegate != null)
        {
            OnClickOKDelegate();
        }
    }
}
