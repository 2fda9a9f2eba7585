/*
 * Waits each frame until no character reports SettingPositions, then fades every character out and
 * marks itself initialized. After that, showing a character fades out any that are visible or
 * moving in, then fades the requested type in. Hiding fades out just the first character of that
 * type.
 */
using UnityEngine;

public class CharacterManager : MonoBehaviour
{
    [SerializeField]
    private Character[] characters;

    /// <summary>
    /// Starts true so Update keeps retrying Init until it succeeds; Initialized reads its inverse.
    /// </summary>
    private bool m_Init = true;
    public bool Initialized { get { return !m_Init; } }

    void Update()
    {
        if (m_Init)
            Init();
    }

    void Init()
    {
        m_Init = false;
        for(int i = 0; i < characters.Length; i++)
        {
            if(characters[i].SettingPositions)
            {
                m_Init = true;
                break;
            }
        }
        if(!m_Init)
        {
            for(int i = 0; i < characters.Length; i++)
            {
                characters[i].SetFade(false, true);
            }
        }
    }

    public void ShowCharacter(ECharacter type)
    {
        //Hide all other characters
        foreach (Character c in characters)
        {
            if (c.State == ETransitionState.Visible || c.State == ETransitionState.MovingIn)
            {
                c.SetFade(false);
            }
        }

        //Trigger character by type
        foreach (Character c in characters)
        {
            // Only the first character of the requested type is faded in, even if several share
            // it.
            if (c.Type == type)
            {
                c.SetFade(true);
                break;
            }
        }
    }

    public void HideCharacter(ECharacter type)
    {
        foreach (Character c in characters)
        {
            if (c.Type == type)
            {
                c.SetFade(false);
                break;
            }
        }
    }
}
