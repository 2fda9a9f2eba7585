/*
 * A general message popup. SetText puts the given string into the system-font message, and
 * SetAlignment maps the popup's own Alignment values onto SysFont's alignment. Init hides the tk2d
 * meshes so that only the system-font text shows.
 */
using UnityEngine;

public class InfoPopUp : PopUp
{
    public enum Alignment
    {
        Left,
        Center,
        Right
    }

    [SerializeField] private tk2dTextMesh message;
    [SerializeField] private SysFontText  sysMessage;
    [SerializeField] private tk2dTextMesh textButton;
    [SerializeField] private SysFontText  sysTextButton;
    [SerializeField] private float        alignLeftPosX;
    [SerializeField] private float        alignRightPosX;

    public override void Init()
    {
        message      .gameObject.SetActive(false);
        textButton   .gameObject.SetActive(false);
        // m_TempVector gets a fresh zero vector before the base popup's Init runs.
        m_TempVector = new Vector3();
        base.Init();
    }

    public void SetText(string text)
    {
        sysMessage.Text = text;
    }

    public void SetAlignment(Alignment alignment)
    {
        // A value outside the three named members leaves the message's current alignment
        // unchanged.
        switch (alignment)
        {
            case Alignment.Left:
            sysMessage.Alignment = SysFont.Alignment.Left;
            break;
            case Alignment.Center:
            sysMessage.Alignment = SysFont.Alignment.Center;
            break;
            case Alignment.Right:
            sysMessage.Alignment = SysFont.Alignment.Right;
            break;
        }
    }
}
