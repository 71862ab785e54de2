/*
 * Shows kill rewards over the game view. ShowGetGold turns a score into coins and a "+score" text,
 * both placed at the screen position of a world point. The coins fly to goldTarget through
 * UIGoldTipView and the text animates through UITextTipView; each destroys itself at the end, and
 * the first coin created also fires the caller's onReach.
 */
using UnityEngine;
using System;

public class UITipView : MonoBehaviour
{
    public static UITipView Instance;

    [SerializeField]
    private Transform goldTarget;

    [SerializeField]
    private GameObject imgGoldTipPrefab;

    [SerializeField]
    private GameObject txtScoreTipPrefab;

    /// <summary>
    /// 提示界面的RectTransform
    /// </summary>
    private RectTransform rectTrans;

    /// <summary>
    /// 金币间隔
    /// </summary>
    private const float goldInterval = 45;

    /// <summary>
    /// 每行放金币数
    /// </summary>
    private const int goldCountOnline = 5;

    /// <summary>
    /// 每个金币对应分数
    /// </summary>
    private const int goldScore = 20;

    private void Awake()
    {
        Instance = this;
        rectTrans = GetComponent<RectTransform>();
    }

    /// <summary>
    /// The coin count is the score divided by goldScore, rounded up: score 50 gives 2 plus 1 for
    /// the remainder, so 3 coins, while score 40 gives 2.
    /// </summary>
    public void ShowGetGold(Vector3 worldPos, int score, Action onReach = null )
    {
        //计算创建的金币个数
        int goldCount = score / goldScore;
        goldCount = score % goldScore != 0 ? goldCount + 1 : goldCount;

        SpawnGold(worldPos, goldCount, onReach);

        UITextTipView txtTip = GameObject.Instantiate(txtScoreTipPrefab).GetComponent<UITextTipView>();
        // Passing false keeps the prefab's local layout; SetUIPos then places the text.
        txtTip.transform.SetParent(this.transform, false);
        SetUIPos(txtTip.transform, worldPos);
        //播放加分，等待一段时间，再消失
        txtTip.Init(string.Format("+ {0}", score), (obj) =>
                                {
                                    GameObject.Destroy(obj);
                                });
    }

    /// <summary>
    /// 创建金币
    /// </summary>
    /// <param name="worldPos">飞机被爆炸后的坐标位置</param>
    /// <param name="count">创建数量</param>
    /// <param name="onReach">金币抵达加分UI</param>
    private void SpawnGold(Vector3 worldPos, int count, Action onReach)
    {
        // Nothing is spawned for a zero or negative count, so onReach then never fires.
        if (count <= 0) { return; }

        // Only this coin carries onReach; the loop's coins just destroy themselves.
        UIGoldTipView firstGold = GameObject.Instantiate(imgGoldTipPrefab).GetComponent<UIGoldTipView>();
        firstGold.transform.SetParent(goldTarget, false);
        SetUIPos(firstGold.transform, worldPos);
        firstGold.Init((obj) =>
                         {
                             if (onReach != null)
                             {
                                 onReach();
                             }
                             GameObject.Destroy(obj);
                         });

        // The first coin is shifted left by half the row width, (count - 1) * 22.5, so a count of
        // 3 moves it 45 left. Its coroutine waits a second before reading its position, so the
        // shift happens before it starts moving.
        RectTransform firstRectTrans = firstGold.GetComponent<RectTransform>();
        //reset firstGold
        firstRectTrans.anchoredPosition = new Vector2(firstRectTrans.anchoredPosition.x - ((count - 1) * (goldInterval / 2)), firstRectTrans.anchoredPosition.y);

        //创建以后的金币锚点渐渐向右偏移直到被创建为止，如果第五个已经被创建下一个开始，锚定偏离就变回来
        int scoreIndex = 0;
        // The loop's coins are laid out from the first coin's position in rows of goldCountOnline,
        // goldInterval apart: index 6 lands one column right and one row down (x + 45, y - 45).
        for (int i = 0; i < count; i++)
        {
            firstGold = GameObject.Instantiate(imgGoldTipPrefab).GetComponent<UIGoldTipView>();
            firstGold.transform.SetParent(goldTarget, false);
            //设置每次生成的位置
            firstGold.GetComponent<RectTransform>().anchoredPosition = new Vector2(firstRectTrans.anchoredPosition.x + (i % goldCountOnline * goldInterval), firstRectTrans.anchoredPosition.y - (i / goldCountOnline * goldInterval));
            firstGold.Init((obj) =>
                             {
                                 GameObject.Destroy(obj);
                             });
        }
    }

    /// <summary>
    /// 设置UI位置
    /// </summary>
    /// <param name="uiTrans">UI控件</param>
    /// <param name="targetWorldPos">目标位置</param>
    private void SetUIPos(Transform uiTrans, Vector3 targetWorldPos)
    {
        //2D屏幕点
        //ScreenPointToWorldPointInRectangle:将屏幕坐标转换成矩形内的世界坐标
        Vector2 screenPos = Camera.main.WorldToScreenPoint(targetWorldPos);
        Vector3 worldPos;
        // Converts the world point to screen space with the main camera, then onto this
        // RectTransform's plane with the UI camera; if that fails, the control keeps its previous
        // position.
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(rectTrans, screenPos, UGUICamera.Instance.Camera, out worldPos))
        {
            uiTrans.position = worldPos;
        }
    }
}
