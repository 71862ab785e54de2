/*
 * Shows the guide panel for guideTime seconds, then hides it and calls the callback given to
 * StartGuide.
 */
using UnityEngine;
using System;

/// <summary>
/// 新手引导
/// </summary>
public class MS_GuideCtrl : MonoBehaviour
{
    public static MS_GuideCtrl Instance;

    [SerializeField]
    private GameObject guidePanel;

    /// <summary>
    /// 引导显示时间
    /// </summary>
    [SerializeField]
    private float guideTime = 5;

    private Action onComplete;

    private void Awake()
    {
        Instance = this;
    }

    public void StartGuide(Action onComplete)
    {
        this.onComplete = onComplete;
        guidePanel.SetActive(true);
        // Calling StartGuide again before the panel ends replaces the stored callback and
        // schedules another EndGuide.
        Invoke("EndGuide", guideTime);
    }

    private void EndGuide()
    {
        guidePanel.SetActive(false);
        if (onComplete != null)
        {
            onComplete();
        }
    }
}
