/*
 * Writes game state into the HUD objects assigned to its fields: score and kill texts, HP and
 * bullet fill bars, and the level-over panel. Each enemy registered with Radar_AddEnemy gets a dot
 * copied from radarEnemyPrefab. Update moves each dot every frame to the enemy's position relative
 * to the main camera. Other scripts reach it through the static field that Awake sets.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// 场景通用界面：分数、击杀数、时间条、子弹条、结算界面、雷达
/// </summary>
public class UISceneCommonView : MonoBehaviour
{
    public static UISceneCommonView m_UISceneCommonView;

    [SerializeField]
    private Text txtScore;

    [SerializeField]
    private Text txtKilledCount;

    [SerializeField]
    private Image imgHPBar;

    [SerializeField]
    private Image imgBulletBar;

    [SerializeField]
    private GameObject levelOverView;

    [SerializeField]
    private Text txtLevelOverResult;

    [SerializeField]
    private Text txtLevelOverScore;

    [SerializeField]
    private RectTransform radar;

    [SerializeField]
    private GameObject radarEnemyPrefab;

    /// <summary>
    /// 雷达缩放（世界距离到雷达像素）
    /// </summary>
    [SerializeField]
    private float radarScale = 1;

    private int goalKillCount;

    private Dictionary<Transform, RectTransform> radarEnemies = new Dictionary<Transform, RectTransform>();

    private void Awake()
    {
        m_UISceneCommonView = this;
    }

    private void Update()
    {
        Transform cam = Camera.main.transform;
        foreach (KeyValuePair<Transform, RectTransform> pair in radarEnemies)
        {
            Vector3 offset = pair.Key.position - cam.position;
            // This is a top-down view from the camera: x is the offset along camera right, y along
            // camera forward, and height is dropped. Worked number: an enemy 10 right and 60
            // ahead, with radarScale 0.5, lands at (5, 30).
            pair.Value.anchoredPosition = new Vector2(Vector3.Dot(offset, cam.right) * radarScale, Vector3.Dot(offset, cam.forward) * radarScale);
        }
    }

    public void Score_Update(int score)
    {
        txtScore.text = score.ToString();
    }

    /// <summary>
    /// 设置目标击杀数，为0时隐藏击杀数
    /// </summary>
    public void KilledCount_SetGoalKillCount(int goal)
    {
        goalKillCount = goal;
        // The text shows only for a positive goal, and the count resets to zero of the goal, e.g.
        // "0/5".
        txtKilledCount.gameObject.SetActive(goal > 0);
        KilledCount_Update(0);
    }

    public void KilledCount_Update(int killedCount)
    {
        txtKilledCount.text = string.Format("{0}/{1}", killedCount, goalKillCount);
    }

    public void HPBar_Update(float progress)
    {
        imgHPBar.fillAmount = progress;
    }

    public void BulletCount_Update(float progress)
    {
        imgBulletBar.fillAmount = progress;
    }

    public void LevelOverView_Show(bool isWin, int score)
    {
        levelOverView.SetActive(true);
        txtLevelOverResult.text = isWin ? "胜利" : "失败";
        txtLevelOverScore.text = score.ToString();
    }

    public void Radar_AddEnemy(Transform enemy)
    {
        RectTransform dot = GameObject.Instantiate(radarEnemyPrefab).GetComponent<RectTransform>();
        dot.SetParent(radar, false);
        // Dictionary.Add throws if the same enemy is added twice before being removed.
        radarEnemies.Add(enemy, dot);
    }

    public void Radar_RemoveEnemy(Transform enemy)
    {
        RectTransform dot;
        // Enemies that were never added are ignored.
        if (radarEnemies.TryGetValue(enemy, out dot))
        {
            GameObject.Destroy(dot.gameObject);
            radarEnemies.Remove(enemy);
        }
    }
}
