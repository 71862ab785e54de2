/*
 * Moves one coin image to its anchor. Init stores the arrival callback and starts a coroutine that
 * waits one second, then steps anchoredPosition toward zero each frame. Finally it hands the
 * coin's GameObject to the callback, which disposes of it.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;

public class UIGoldTipView : MonoBehaviour
{
    /// <summary>
    /// 金币飞行速度
    /// </summary>
    private const float goldMoveSpeed = 15;

    /// <summary>
    /// 金币自身的RectTransform
    /// </summary>
    private RectTransform rectTrans;

    /// <summary>
    /// 达到目标的回调
    /// </summary>
    private Action<GameObject> onReach;

    private void Awake()
    {
        rectTrans = GetComponent<RectTransform>();
    }

    public void Init(Action<GameObject> onReach)
    {
        this.onReach = onReach;
        StartCoroutine(GoldMoveToScore());
    }

    IEnumerator GoldMoveToScore()
    {
        yield return new WaitForSeconds(1.0f);
        float progress = 0;
        float distance = Vector2.Distance(rectTrans.anchoredPosition, Vector2.zero);
        // Each step covers about goldMoveSpeed units per frame: a distance of 300 gives 20 steps
        // with a progress increment of 0.05.
        float moveCount = distance / goldMoveSpeed;
        float progressOffset = 1 / moveCount;

        // The start is read only after the one-second wait, so any repositioning done right after
        // Init still applies.
        Vector2 startPos = rectTrans.anchoredPosition;

        while (progress <= 1)
        {
            rectTrans.anchoredPosition = Vector2.Lerp(startPos, Vector2.zero, progress);
            yield return null;
            progress += progressOffset;
        }

        if (onReach != null)
        {
            onReach(this.gameObject);
        }
    }

    private void OnDestroy()
    {
        rectTrans = null;
        onReach = null;
    }
}
