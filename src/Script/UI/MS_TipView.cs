/*
 * Shows one tip text and hides it in Update once showTime seconds have passed since the last Show.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 提示文字，显示一段时间后隐藏；新提示替换旧提示
/// </summary>
public class MS_TipView : MonoBehaviour
{
    public static MS_TipView Instance;

    [SerializeField]
    private Text txtTip;

    [SerializeField]
    private float showTime = 2;

    private float hideTime;

    private void Awake()
    {
        Instance = this;
    }

    private void Update()
    {
        if (txtTip.gameObject.activeSelf && Time.time > hideTime)
        {
            txtTip.gameObject.SetActive(false);
        }
    }

    public void Show(string tip)
    {
        txtTip.gameObject.SetActive(true);
        txtTip.text = tip;
        // Each Show pushes hideTime back, so the newest tip gets the full showTime.
        hideTime = Time.time + showTime;
    }
}
