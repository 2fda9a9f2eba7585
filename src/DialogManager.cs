/*
 * Queues dialog text until its text stripe is ready, then shows it and tracks it as active.
 * Showing new text first fades out all active dialog, adds the text to the ready queue and starts
 * its fade-in. Update polls the queue each frame and promotes ready entries. The text string
 * itself is the key for every TextStripe call.
 */
using UnityEngine;
using System.Collections.Generic;

public class DialogManager : MonoBehaviour
{
    List<string> m_ReadyingDialog;
    List<string> m_ActiveDialog;

    void Start()
    {
        m_ReadyingDialog = new List<string>();
        m_ActiveDialog = new List<string>();
    }

    void Update()
    {
        int i = 0;
        // The index only advances when an entry stays, because RemoveAt shifts the next entry into
        // slot i.
        while (i < m_ReadyingDialog.Count)
        {
            string key = m_ReadyingDialog[i];

            if (TextStripe.IsStripeReadyWithText(key))
            {
                TextStripe.ShowStripeWithText(key);
                m_ActiveDialog.Add(key);
                m_ReadyingDialog.RemoveAt(i);
            }
            else
                i++;
        }
    }

    public void HideDialog()
    {
        foreach (string s in m_ActiveDialog)
        {
            TextStripe.FadeOutText(s);
        }
        m_ActiveDialog.Clear();
    }

    public void ShowDialogTid(string tid)
    {
        string text = TextData.GetText(tid);
        ShowDialogText(text);
    }

    public void ShowDialogText(string text)
    {
        HideDialog();
        if (text != null && !text.Equals(string.Empty))
        {
            m_ReadyingDialog.Add(text);
            TextStripe.FadeInText(
                text,
                ETextStripeColor.White,
                TextColor.White,
                -1000f,
                ETextStripePosition.Center,
                ETextStripeSize.Small,
                EStripeIcon.None,
                false,
                true);
        }
    }
}
