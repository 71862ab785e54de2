/*
 * Runs one round of the game in either a space or a fish scene. Start launches the guide; when it
 * completes, the level table is built and, 3.5 s later, StartNextLevel resets the counters and
 * enables spawning. Update then advances the clock, runs the fish-mode countdown and calls
 * SpawnNpc, which tracks each NPC in npcList and subscribes OnNPCDie. OnNPCDie updates score and
 * kills; in space mode, reaching the goal either ends the game or runs StartTransition, which
 * finishes by scheduling the next level.
 */
using UnityEngine;
using System.Collections;
using Vuforia;
using DG.Tweening;
using System;
using UnityStandardAssets.ImageEffects;
using System.Collections.Generic;

public class TkswzSceneCtrl : MonoBehaviour
{
    /// <summary>
    /// Static reference assigned in Awake; the last instance to awake replaces any earlier one.
    /// </summary>
    public static TkswzSceneCtrl Instance;

    public Scene_TYPE scene_type;

    [HideInInspector]
    public bool isGameOver;

    [SerializeField]
    private GameObject[] npcPrefabs;

    [SerializeField]
    private Transform[] bronpos;

    /// <summary>
    /// Bounds, in seconds, of the random delay between spawns: x is the minimum and y the maximum.
    /// </summary>
    private Vector2 spawnIntervalTime = new Vector2(0, 3);
    private float nextSpawnTime;
    private bool isSpawn = false;

    /// <summary>
    /// Fish mode only: the round length in seconds; the HP bar shows the remaining fraction of it.
    /// </summary>
    private const float gameTimeLimit = 180f;
    private float nextCountDownTime;
    private float countDownInterval = 1f;

    private int maxNPCCount = 10;

    private int currScore;
    public int Score
    {
        get { return currScore; }
        private set { currScore = value; }
    }

    [SerializeField]
    private GameObject effect_die;
    private int currKillCount;
    private const int goalKillCount = 2;

    /// <summary>
    /// Transforms of the NPCs alive in this level. Its count is checked against the level's
    /// MaxNPCCount, and GetNpcInCamera scans it.
    /// </summary>
    private List<Transform> npcList = new List<Transform>();

    /// <summary>
    /// -1 before the first level; StartNextLevel increments it before use, so the first level is
    /// index 0.
    /// </summary>
    private int currLevelIndex = -1;
    private TK_LevelEntity[] levels;

    public float GameTime { get; private set; }

    /// <summary>
    /// Raised with the new level index each time StartNextLevel begins a level.
    /// </summary>
    public event Action<int> OnChangeLevel;

    [SerializeField]
    private Material[] skyboxMaterials;
    [SerializeField]
    private Camera nguiCamer;
    private GameObject effect_shuttle;

    public AnimationCurve UIAnimationCurve = new AnimationCurve(new Keyframe(0, 0, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));
    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        if (scene_type == Scene_TYPE.space)
        {
            effect_shuttle = Camera.main.transform.Find("effect_shuttle").gameObject;
            // Space mode shows a kill goal of zero until the first level sets the real goal.
            UISceneCommonView.m_UISceneCommonView.KilledCount_SetGoalKillCount(0);
        }
        MS_GuideCtrl.Instance.StartGuide(OnGuideComplete);
    }

    private void Update()
    {
        if (isGameOver)
        {
            return;
        }
        // The clock also runs while the guide plays, but StartNextLevel resets it to zero, so the
        // fish countdown measures from level start.
        GameTime += Time.deltaTime;
        // Runs once per countDownInterval. Example: GameTime 45 gives remainTime 135 and an HP bar
        // of 135/180 = 0.75; at 180 or more it clamps to 0 and ends the round.
        if (scene_type == Scene_TYPE.fish && Time.time > nextCountDownTime)
        {
            float remainTime = gameTimeLimit - GameTime;
            remainTime = remainTime < 0 ? 0 : remainTime;
            UISceneCommonView.m_UISceneCommonView.HPBar_Update(remainTime / gameTimeLimit);
            if (remainTime <= 0)
            {
                isGameOver = true;
                UISceneCommonView.m_UISceneCommonView.LevelOverView_Show(true, this.Score);
            }
            nextCountDownTime = Time.time + countDownInterval;
        }


        SpawnNpc();
    }

    private void OnDestroy()
    {
        // Drops all subscribers so that nothing keeps a reference to this destroyed scene through
        // the event.
        OnChangeLevel = null;
    }

    private void OnGuideComplete()
    {
        // Space gets three levels with rising kill goals and NPC caps; fish gets one level.
        // OnNPCDie never checks the kill goal in fish mode, so there only the 180 s timer in
        // Update ends the round.
        switch (scene_type)
        {
            case Scene_TYPE.space:
                levels = new TK_LevelEntity[3];
                levels[0] = new TK_LevelEntity() { GoalKillCount = 10, MaxNPCCount = 10 };
                levels[1] = new TK_LevelEntity() { GoalKillCount = 20, MaxNPCCount = 12 };
                levels[2] = new TK_LevelEntity() { GoalKillCount = 40, MaxNPCCount = 14 };
                break;
            case Scene_TYPE.fish:
                levels = new TK_LevelEntity[1];
                levels[0] = new TK_LevelEntity() { GoalKillCount = 10000, MaxNPCCount = 10 };
                break;
        }
        // Invoke looks the method up by name, so renaming StartNextLevel breaks this call without
        // a compile error.
        Invoke("StartNextLevel", 3.5f);
    }

    private void StartNextLevel()
    {
        isGameOver = false;
        currLevelIndex++;
        if (currLevelIndex >= levels.Length)
        {
            return;
        }
        if (OnChangeLevel != null)
        {
            OnChangeLevel(currLevelIndex);
        }
        switch (scene_type)
        {
            case Scene_TYPE.space:
                MS_TipView.Instance.Show("一大波敌机来袭！");
                break;
            case Scene_TYPE.fish:
                MS_TipView.Instance.Show("一大波鱼儿游过来了~");
                break;
        }

        // Score and kill count are per level: each level starts again from zero.
        GameTime = 0;
        Score = 0;
        currKillCount = 0;

        if (scene_type == Scene_TYPE.space)
        {
            UISceneCommonView.m_UISceneCommonView.KilledCount_SetGoalKillCount(levels[currLevelIndex].GoalKillCount);
        }

        // SpawnNpc reads levels[currLevelIndex] only after this flag is set, so the index is valid
        // whenever it is read.
        isSpawn = true;
    }

    /// <summary>
    /// Spawns at most one NPC per call. Once the level's cap is not reached and the random delay
    /// has passed, it picks a random prefab and spawn point, records the NPC and registers it for
    /// death and radar tracking. isSpawn is tested first, so levels is not indexed before the first
    /// level has started.
    /// </summary>
    private void SpawnNpc()
    {
        //如果还不能生成 || 如果生成的npc列表大于最大值 || 如果还没到npc生成的时间 直接返回
        if (!isSpawn || npcList.Count >= levels[currLevelIndex].MaxNPCCount || Time.time < nextSpawnTime)
        {
            return;
        }
        //随机产生0~3秒之间的时间间隔时间
        float timeInterval = UnityEngine.Random.Range(spawnIntervalTime.x, spawnIntervalTime.y);
        //Time.time 为场景开始到现在的时间 这是下一次应该生成npc的时间 加上消耗的时间就是当前时间 下一次循环执行的时候会
        //判断下一个时间点更新后的时间比较如果已经到了下次可以生成飞机的时间
        nextSpawnTime = Time.time + timeInterval;
        //随机产生飞机的种类
        int npcIndex = UnityEngine.Random.Range(0, npcPrefabs.Length);
        // Integer Random.Range excludes its upper bound, so every prefab and spawn-point index is
        // valid; the float range for the delay includes both ends, 0 to 3 s.
        GameObject npcPrefab = npcPrefabs[npcIndex];

        //随机产生飞机出生的地点
        int bornPosIndex = UnityEngine.Random.Range(0, bronpos.Length);
        Vector3 spawnPosition = bronpos[bornPosIndex].position;
        //实例化一个飞机
        GameObject npc = GameObject.Instantiate(npcPrefab, spawnPosition, Quaternion.identity);
        //将创建的飞机加入队列中
        npcList.Add(npc.transform);

        // This subscription is what later removes the NPC from npcList; without it the cap would
        // fill and spawning would stop.
        npc.GetComponent<NpcCtrl>().OnDie += OnNPCDie;
        UISceneCommonView.m_UISceneCommonView.Radar_AddEnemy(npc.transform);
    }

    /// <summary>
    /// Called when a tracked NPC dies. Score grows by the NPC's MaxHP, so killing NPCs with MaxHP
    /// 30 and 50 adds 80.
    /// </summary>
    private void OnNPCDie(NpcCtrl npcCtrl)
    {
        npcList.Remove(npcCtrl.transform);
        currKillCount++;
        UISceneCommonView.m_UISceneCommonView.Radar_RemoveEnemy(npcCtrl.transform);

        Score += npcCtrl.MaxHP;

        switch (scene_type)
        {
            case Scene_TYPE.space:
                UISceneCommonView.m_UISceneCommonView.Score_Update(Score);

                UISceneCommonView.m_UISceneCommonView.KilledCount_Update(currKillCount);

                // Example: on level index 1, the 20th kill ends the level; since that is not the
                // last of the three levels, the transition runs.
                if (currKillCount >= levels[currLevelIndex].GoalKillCount)
                {
                    // Setting isGameOver stops Update, so the clock and spawning pause during the
                    // transition.
                    isGameOver = true;
                    if (currLevelIndex >= levels.Length - 1)
                    {
                        UISceneCommonView.m_UISceneCommonView.LevelOverView_Show(true, Score);
                    }
                    else
                    {
                        MS_TipView.Instance.Show("进入下一关！");
                        // The remaining NPCs are removed so that the next level starts with an
                        // empty list.
                        DestroyAllNpc();
                        isSpawn = false;
                        // The next level begins 5 s after the transition ends, and the transition
                        // itself takes about 6 s (a 2 s wait, a 3 s effect and a 1 s tween).
                        StartCoroutine(StartTransition(() =>
                                  {
                                      Invoke("StartNextLevel", 5);
                                  }));
                    }
                }
                break;
            case Scene_TYPE.fish:
                
                AudioPlayController.audioManager.PlayAudio(19);
                // In fish mode the score label updates only when the first coin reaches its
                // target, not at the moment of the kill.
                UITipView.Instance.ShowGetGold(npcCtrl.transform.position, npcCtrl.MaxHP, () =>
                         {
                             UISceneCommonView.m_UISceneCommonView.Score_Update(Score);
                         });
                break;
        }
    }



    /// <summary>
    /// Space-mode warp between levels. It hides the UI cameras, AR tracking, skybox and stars while
    /// the shuttle effect plays. It then restores them with the next level's skybox and slides the
    /// main camera from local z 10 to 0 with motion blur before calling onComplete.
    /// </summary>
    private IEnumerator StartTransition(Action onComplete)
    {
        yield return new WaitForSeconds(2);
        UISceneCommonView.m_UISceneCommonView.KilledCount_SetGoalKillCount(0);
        UGUICamera.Instance.gameObject.SetActive(false);
        nguiCamer.gameObject.SetActive(false);
        PlayerCtrl.Instance.GetComponent<VuforiaBehaviour>().enabled = false;
        Camera.main.clearFlags = CameraClearFlags.SolidColor;
        Skybox skybox = Camera.main.GetComponent<Skybox>();
        skybox.enabled = false;

        for (int i = 0; i < stars.Length; i++)
        {
            stars[i].SetActive(false);
        }

        effect_shuttle.SetActive(true);
        yield return new WaitForSeconds(3);
        effect_shuttle.SetActive(false);
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i].SetActive(true);
        }

        Camera.main.clearFlags = CameraClearFlags.Skybox;
        // Uses the index of the level about to start. The transition runs only while
        // currLevelIndex is below the last index, so skyboxMaterials needs one entry per level.
        skybox.material = skyboxMaterials[currLevelIndex + 1];
        skybox.enabled = true;

        CameraMotionBlur cameraMotionBlur = Camera.main.GetComponent<CameraMotionBlur>();
        cameraMotionBlur.enabled = true;

        // The tween drives x from 10 to 0 over 1 s, eased by UIAnimationCurve.
        DOTween.To(x =>
         {
             Camera.main.transform.localPosition = new Vector3(0, 0, x);
         }, 10, 0, 1).SetEase(UIAnimationCurve).OnComplete(() =>
          {
              UGUICamera.Instance.gameObject.SetActive(true);
              nguiCamer.gameObject.SetActive(true);
              cameraMotionBlur.enabled = false;
              if (onComplete != null)
              {
                  onComplete();
              }
          });
    }

    /// <summary>
    /// Returns the first NPC, in spawn order, that the main camera sees, or null when none is
    /// visible.
    /// </summary>
    public Transform GetNpcInCamera()
    {
        //遍历创建出来的npc列表
        for (int i = 0; i < npcList.Count; i++)
        {
            //IsInCamera 判断物体是否出于相机下
            if (IsInCamera(Camera.main, npcList[i].position))
            {
                return npcList[i];
            }
        }
        return null;
    }


    /// <summary>
    /// Visible means strictly inside the 0–1 viewport range on both axes and in front of the
    /// camera.
    /// </summary>
    private bool IsInCamera(Camera camera, Vector3 worldPos)
    {
        Vector3 forward = worldPos - camera.transform.position;
        Vector3 viewPoint = camera.WorldToViewportPoint(worldPos);

        if (viewPoint.x > 0 && viewPoint.x < 1 && viewPoint.y > 0 && viewPoint.y < 1)
        {
            // Points behind the camera can also project inside the viewport; an angle over 90°
            // from the view direction rejects them.
            if (Vector3.Angle(forward, camera.transform.forward) > 90)
            {
                return false;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Entries already destroyed compare equal to null and are skipped. Destroy takes effect at the
    /// end of the frame, so the transform is still usable for the radar call.
    /// </summary>
    private void DestroyAllNpc()
    {
        for (int i = 0; i < npcList.Count; i++)
        {
            if (npcList[i] == null) continue;
            Destroy(npcList[i].gameObject);
            UISceneCommonView.m_UISceneCommonView.Radar_RemoveEnemy(npcList[i]);
        }
        npcList.Clear();
    }

    /// <summary>
    /// 流星雨
    /// </summary>
    public GameObject[] stars;
}
