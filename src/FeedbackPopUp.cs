/*
 * Collects a sender name and a feedback text from two tk2d text inputs and posts them as a form,
 * together with the device's unique identifier, to the address held in SEND_URL. Update keeps the
 * active submit button shown only while both inputs hold text. Show clears the inputs and fills
 * the localized labels. OnSubmit starts a WWW request, and WaitForRequest waits for it, logs the
 * outcome when debug flags allow, then hides the popup whether or not the request succeeded.
 */
using System.Collections;
using UnityEngine;

public class FeedbackPopUp : PopUp
{
    [SerializeField] private tk2dTextMesh   textDescription;
    [SerializeField] private tk2dTextMesh   textFromTitle;
    [SerializeField] private tk2dTextMesh   textFromEmpty;
    [SerializeField] private tk2dTextMesh   textDetailsTitle;
    [SerializeField] private tk2dTextMesh   textDetailsEmpty;
    [SerializeField] private tk2dTextMesh   textCancel;
    [SerializeField] private tk2dTextMesh[] textSubmit;

    [SerializeField] private tk2dUITextInput inputFrom;
    [SerializeField] private tk2dUITextInput inputDetails;

    [SerializeField] private GameObject buttonSubmitActive;
    [SerializeField] private GameObject buttonSubmitDisabled;

    [SerializeField] private tk2dUIItem buttonCancel;
    
    private static string SEND_URL = "http://feedback-server.example/game/feedback.php";

    protected override void Update()
    {
        if (Visible)
        {
            // Both fields must be non-empty; a lone space counts as filled, because only the empty
            // string is tested.
            if (inputFrom.Text != string.Empty && inputDetails.Text != string.Empty)
            {
                buttonSubmitActive  .SetActive(true);
                buttonSubmitDisabled.SetActive(false);
            }
            else
            {
                buttonSubmitActive  .SetActive(false);
                buttonSubmitDisabled.SetActive(true);
            }
        }

        base.Update();
    }

    public override void ForceClose()
    {
        // Forcing a close simulates a press and a release on the cancel button, so it goes through
        // that button's own release handling instead of calling Hide directly.
        buttonCancel.isPressed = true;
        buttonCancel.Release();
    }

    public override void Show()
    {
        // The inputs are cleared on every Show, so text from an earlier visit is not submitted
        // again.
        inputFrom   .Text = string.Empty;
        inputDetails.Text = string.Empty;

        textDescription.text = TextData.GetText("TID_FEEDBACK_DESCRIPTION");
        textFromTitle  .text = TextData.GetText("TID_FEEDBACK_FROM");
        textFromEmpty  .text = TextData.GetText("TID_FEEDBACK_TYPE_HERE");
        textDetailsTitle.text = TextData.GetText("TID_FEEDBACK_DETAILS");
        textDetailsEmpty.text = TextData.GetText("TID_FEEDBACK_TYPE_HERE");
        textCancel      .text = TextData.GetText("TID_CANCEL");

        // Every mesh in textSubmit gets the same localized label.
        for (int i=0; i<textSubmit.Length; i++)
        {
            textSubmit[i].text = TextData.GetText("TID_SUBMIT");
        }

        base.Show();
    }

    private void OnCancel()
    {
        // When a Game instance exists, closing is left to it; otherwise the popup hides itself.
        if (Game.Instance)
        {
            Game.Instance.CloseFeedbackPopUp();
        }
        else
        {
            Hide();
        }
    }

    private void OnSubmit()
    {
        WWWForm form = new WWWForm();

        form.AddField("from"    , inputFrom.Text);
        form.AddField("feedback", inputDetails.Text);
        form.AddField("deviceID", SystemInfo.deviceUniqueIdentifier);

        // Passing form.data as the body makes WWW send a POST request with these three fields.
        WWW www = new WWW(SEND_URL, form.data);

        StartCoroutine(WaitForRequest(www));
    }
    
    private IEnumerator WaitForRequest(WWW www)
    {
        // Yielding the WWW object resumes this coroutine only once the request has finished or
        // failed.
        yield return www;
     
        // check for errors
        if (Tuner.DebugFeedbackForm)
        {
            // A null or empty error counts as success; a log line is written only when both
            // Tuner.DebugFeedbackForm and Tuner.OutputGame are set.
            if (string.IsNullOrEmpty(www.error))
            {
                if (Tuner.OutputGame)
                {
                    Debug.Log("Feedback sent!: " + www.text);
                }
            }
            else
            {
                if (Tuner.OutputGame)
                {
                    Debug.Log("WWW Error: "+ www.error);
                }
            }
        }
        
        // The popup hides after the request ends, whatever its outcome.
        Hide();
    }
}
