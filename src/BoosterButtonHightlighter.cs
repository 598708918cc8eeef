/*
 * Plays a periodic light sweep over a booster button while its image shows the off sprite. Awake
 * caches where the two highlight images start. Init reads the sprite and starts an endless
 * coroutine. Each sweep moves both images down with LeanTween, and CancelHighLights then cancels
 * their tweens and puts them back at the cached positions.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UtilsClasses;


public class BoosterButtonHightlighter : MonoBehaviour
{
    [SerializeField]
    private Image parentSpriteRenderer;
    
    [SerializeField]
    private Image highlight1;

    [SerializeField]
    private Image highlight2;
    /// <summary>
    /// True when the parent image currently shows the booster-off sprite; only then are sweeps
    /// played.
    /// </summary>
    private bool state;
    private const float minTime = 10f;
    private const float maxTime = 20f;
    private Vector2 highlight1startPos;
    private Vector2 highlight2startPos;
    private RectTransform highlight1Rect;
    private RectTransform highlight2Rect;
    LTDescr tween = null;

    public void Awake()
    {
        // Start positions are cached once here so every reset returns the highlights to their
        // layout positions.
        highlight1Rect = highlight1.GetComponent<RectTransform>();
        highlight2Rect = highlight2.GetComponent<RectTransform>();
        highlight1startPos = highlight1Rect.anchoredPosition;
        highlight2startPos = highlight2Rect.anchoredPosition;
    }

    public void Init()
    {
        UpdateButtonState();
        StartCoroutine(AnimHighlighter());
    }

    private void UpdateButtonState()
    {
        // Read in Init and before each sweep, so the sweeps follow the current sprite.
        state = parentSpriteRenderer.sprite.name == _define.BoosterOffButtonSpriteName;
    }

    private IEnumerator AnimHighlighter()
    {

        while (true)
        {
            // Float Random.Range includes both ends, so each pause lasts anywhere from 10 to 21
            // seconds.
            var t = UnityEngine.Random.Range(minTime, maxTime + 1);
            yield return new WaitForSeconds(t);
            // The sprite is re-read before every sweep, so a button that changed state since the
            // last pause is handled correctly.
            UpdateButtonState();
            // A sweep runs only while the button's parent object is active, which avoids animating
            // a hidden button.
            if (state && transform.parent.gameObject.activeSelf)
            {
                LeanTween.moveY(highlight1Rect, -245, 0.7f);

                // The second image starts 0.25 s later and moves for 0.45 s, so both finish at 0.7
                // s. The delayed call is bound to highlight2's GameObject so CancelHighLights can
                // cancel it through that object.
                LeanTween.delayedCall(highlight2Rect.gameObject, 0.25f,  () =>
                {
                    LeanTween.moveY(highlight2Rect, -245, 0.45f).setOnComplete(CancelHighLights);
                });
            }
            else
            {
                // Outside the off state any leftover sweep is stopped and both images are put back
                // at their start positions.
                CancelHighLights();
            }
            
            
        }
    }

    private void CancelHighLights()
    {
        // Tweens are cancelled on both rects and on highlight2's GameObject, which owns the
        // delayed call, before positions are restored; otherwise a running tween could move an
        // image again after the reset.
        TweenChecker.CancelRunningTweens(highlight1Rect);
        TweenChecker.CancelRunningTweens(highlight2Rect);
        TweenChecker.CancelRunningTweens(highlight2Rect.gameObject);
        highlight1Rect.anchoredPosition = highlight1startPos;
        highlight2Rect.anchoredPosition = highlight2startPos;
    }
    
}
