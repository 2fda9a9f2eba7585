/*
 * On start, switches the tuner to promo mode with very high graphics, waits for the black-screen
 * fade out and one fixed update, then loads PromoInGame.
 */
using System.Collections;
using UnityEngine;

public class PromoLauncher : MonoBehaviour
{
    //-----

    void Start()
    {
        StartCoroutine(FadeToGameWithTransition());
    }

    //-----

    IEnumerator FadeToGameWithTransition()
    {
        Tuner.PromoMode = true;
        Tuner.SetGraphics(EGraphics.VeryHigh);

        yield return StartCoroutine(BlackScreenFaderPopUp.Fade(EFade.Out));
        yield return new WaitForFixedUpdate();

        Application.LoadLevel("PromoInGame");
    }

    //-----
}
