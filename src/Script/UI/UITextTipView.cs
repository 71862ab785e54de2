/*
 * Animates a text popup. Init sets the text and grows the font from its current size to toFontSize
 * over duration. In parallel, it fades the CanvasGroup to transparent over one second after a
 * one-second delay, then passes its GameObject to onComplete.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;

public class UITextTipView : MonoBehaviour
{
    public float duration;
    public int toFontSize;

    private Text txtTip;
    private CanvasGroup canvasGroup;

    public AnimationCurve UIAnimationCurve = new AnimationCurve(new Keyframe(0, 0, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));

    private void Awake()
    {
        txtTip = GetComponent<Text>();
        canvasGroup = GetComponent<CanvasGroup>();
    }

    public void Init(string str, Action<GameObject> onComplete)
    {
        int fontSize = txtTip.fontSize;
        txtTip.text = str;

        DOTween.To(x =>
         {
             // The cast truncates, so the size changes in whole points.
             txtTip.fontSize = (int)x;
         }, fontSize, toFontSize, duration).SetEase(UIAnimationCurve);

        DOTween.To(x =>
         {
             canvasGroup.alpha = x;
         }, canvasGroup.alpha, 0f, 1).SetDelay(1f).OnComplete(() =>
         {
             if (onComplete != null)
             {
                 onComplete(this.gameObject);
             }
         });
    }
}
