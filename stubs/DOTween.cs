// 替身：DOTween 的简易可用实现，只含脚本调用的 DOTween.To、SetEase、SetDelay、OnComplete；随引擎的帧推进。
using System;
using UnityEngine;

namespace DG.Tweening;

public static class DOTween
{
    public static Tweener To(Action<float> setter, float startValue, float endValue, float duration)
    {
        var tween = (Tweener)new GameObject("DOTween").AddComponent(typeof(Tweener));
        tween.setter = setter;
        tween.from = startValue;
        tween.to = endValue;
        tween.duration = duration;
        return tween;
    }
}

public class Tweener : MonoBehaviour
{
    internal Action<float> setter;
    internal float from, to, duration;
    private float delay, elapsed;
    private AnimationCurve ease;
    private Action onComplete;

    public Tweener SetEase(AnimationCurve curve) { ease = curve; return this; }
    public Tweener SetDelay(float seconds) { delay = seconds; return this; }
    public Tweener OnComplete(Action action) { onComplete = action; return this; }

    private void Update()
    {
        elapsed += Time.deltaTime;
        if (elapsed < delay) return;
        float t = duration > 0 ? Math.Min((elapsed - delay) / duration, 1) : 1;
        // Without SetEase this stub eases linearly, unlike DOTween, whose default ease is OutQuad.
        setter(from + (to - from) * (ease == null ? t : ease.Evaluate(t)));
        if (t < 1) return;
        onComplete?.Invoke();
        Destroy(gameObject);
    }
}
