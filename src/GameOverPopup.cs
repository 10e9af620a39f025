/*
 * Shows and hides a popup by fading its background overlay. Show activates the object and fades
 * in; the hide paths fade out and then deactivate the object. Both fades are coroutines that
 * advance alpha once per frame. The share button passes a fixed message to the screenshot share
 * manager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class GameOverPopup : MonoBehaviour
{
    public CanvasRenderer backgroundOverlay;


    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public IEnumerator Show()
    {
        gameObject.SetActive(true);

        yield return StartCoroutine(DOFadeIn(backgroundOverlay));
    }


    /// <summary>
    /// Skips the fade when the popup is already inactive, so callers can yield on this whatever
    /// state the popup is in.
    /// </summary>
    public IEnumerator OutCallHide()
    {
        if (gameObject.active)
        {
            yield return StartCoroutine(DOFadeOut(backgroundOverlay));
        }
    }

    public void Hide()
    {
        StartCoroutine(DOFadeOut(backgroundOverlay));
    }

    private IEnumerator DOFadeIn(CanvasRenderer renderer)
    {
        float t = 0.0f;
        renderer.SetAlpha(0f);
        float alphaBeforeFade = renderer.GetAlpha();
        float alphaAfterFade = 1.0f;

        while (t < 1.0f)
        {
            float newAlpha = Mathf.Lerp(alphaBeforeFade, alphaAfterFade, t);
            renderer.SetAlpha(newAlpha);
            if (t > 1.0)
            {
                t = 1f;
            }
            // t gains five times the frame time, so a fade lasts about 0.2 seconds, roughly 12
            // frames at 60 fps.
            t += Time.deltaTime * 5.0f;
            yield return new WaitForEndOfFrame();
        }
        renderer.SetAlpha(alphaAfterFade);
    }


    private IEnumerator DOFadeOut(CanvasRenderer renderer)
    {
        float t = 0.0f;
        // Alpha is forced to 0 first, so alphaBeforeFade is 0 and the lerp below runs from 1 down
        // to 0 before the object is deactivated.
        renderer.SetAlpha(0f);
        float alphaBeforeFade = renderer.GetAlpha();
        float alphaAfterFade = 1.0f;

        while (t < 1.0f)
        {
            float newAlpha = Mathf.Lerp(alphaAfterFade, alphaBeforeFade, t);
            renderer.SetAlpha(newAlpha);
            if (t > 1.0)
            {
                t = 1f;
            }
            t += Time.deltaTime * 5.0f;
            yield return new WaitForEndOfFrame();
        }

        gameObject.SetActive(false);
    }


    public void OnShareButtonClick() {

			StartCoroutine(ScreenshotShareManager.instance.share("Download now on the appstore!"));

    }

}
