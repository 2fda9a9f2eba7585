/*
 * Tells the player their lives are already full. The localized message and OK label are set on
 * each Show, Init hides the tk2d meshes so that only the system-font text appears, and OnBack
 * simply hides the popup.
 */
using UnityEngine;

public class FullLivesPopUp : PopUp
{
    [SerializeField] private tk2dTextMesh   textMessage;
    [SerializeField] private tk2dTextMesh   textOk;

    [SerializeField] private SysFontText    textSysMessage;
    [SerializeField] private SysFontText    textSysOk;

    public override void Init()
    {
        textMessage.gameObject.SetActive(false);
        textOk     .gameObject.SetActive(false);

        base.Init();
    }

    public override void Show()
    {
        textSysMessage.Text = TextData.GetText("TID_HAS_FULL_LIVES");
        textSysOk     .Text = TextData.GetText("TID_OK");

        base.Show();
    }

    private void OnBack()
    {
        Hide();
    }
}
