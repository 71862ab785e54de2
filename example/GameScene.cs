/*
 * Builds the game scene for the space or fish mode entirely in code. It clears the engine and
 * creates two inactive holders: Prefabs for templates and Scene for the live world. Make, Label
 * and Npc create the objects, and Set fills their private serialized fields. Scene stays inactive
 * until the end, so no Awake runs before every field is set. Objects under Prefabs never wake and
 * are only copied by Instantiate.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Vuforia;

/// <summary>
/// 场景搭建：像 Unity 读入场景那样，在代码里搭出该模式的场景（美术资源是只有名字的空白占位）
/// </summary>
public static class GameScene
{
    /// <summary>
    /// 出生点的方向（偏航、俯仰，角度），离相机 60
    /// </summary>
    public static readonly Vector2[] SpawnDirections = { new Vector2(-30, 0), new Vector2(0, 0), new Vector2(30, 10) };

    public static void Build(Scene_TYPE type)
    {
        // Drops every object, pending Invoke, Destroy and coroutine and resets time to 0, so a
        // repeated Build starts from an empty world.
        Engine.Clear();
        //预制体放在未激活的物体下，不会被唤醒
        Transform prefabs = Make("Prefabs", null).transform;
        prefabs.gameObject.SetActive(false);
        Transform root = Make("Scene", null).transform;
        // Kept inactive until the end of Build, so each AddComponent below skips Awake and Set can
        // fill fields before Awake reads them.
        root.gameObject.SetActive(false);

        GameObject hitEffect = Make("effect_hit", prefabs);
        GameObject bullet = Make("bullet", prefabs, typeof(TK_BulletCtrl), typeof(SphereCollider));
        Set<TK_BulletCtrl>(bullet, "hitEffect", hitEffect);
        GameObject missile = Make("missile", prefabs, typeof(TK_FollowBulletCtrl), typeof(SphereCollider));
        Set<TK_FollowBulletCtrl>(missile, "hitEffect", hitEffect);

        GameObject arCamera = Make("ARCamera", root, typeof(Camera), typeof(Skybox), typeof(CameraMotionBlur), typeof(VuforiaBehaviour), typeof(PlayerCtrl));
        // Only this camera is tagged MainCamera, so Camera.main returns it rather than UICamera or
        // NGUICamera.
        arCamera.tag = "MainCamera";
        arCamera.GetComponent<CameraMotionBlur>().enabled = false;
        Make("effect_shuttle", arCamera.transform).SetActive(false);
        Set<PlayerCtrl>(arCamera, "bulletPrefab", bullet, "followBulletPrefab", missile);
        // The first material is the starting skybox, and all three go to the scene controller as
        // skyboxMaterials.
        Material[] skyboxes = Enumerable.Range(1, 3).Select(i => new Material { name = "skybox_" + i }).ToArray();
        arCamera.GetComponent<Skybox>().material = skyboxes[0];

        GameObject uiCamera = Make("UICamera", root, typeof(Camera), typeof(UGUICamera));
        uiCamera.transform.localPosition = new Vector3(1000, 0, 0);
        //画布离界面相机 623.5，一个单位即一个像素
        Transform canvas = Make("Canvas", uiCamera.transform, typeof(RectTransform)).transform;
        // Worked number: with a 60° vertical view, the half height at distance 623.5 is 623.5 ×
        // tan 30° ≈ 360, so the full height is ≈ 720, the screen height.
        canvas.localPosition = new Vector3(0, 0, 623.5f);

        Transform hud = Make("HUD", canvas, typeof(RectTransform), typeof(UISceneCommonView)).transform;
        GameObject hpBar = Make("imgHPBar", hud, typeof(Image));
        // In space mode the bar stays inactive, so Program.Show never prints it.
        hpBar.SetActive(type == Scene_TYPE.fish);
        GameObject levelOverView = Make("levelOverView", hud);
        levelOverView.SetActive(false);
        // Arguments are field-name/value pairs, and some object names differ from their fields
        // (txtResult fills txtLevelOverResult). With radarScale 0.5, an enemy 60 units straight
        // ahead shows 30 pixels above the radar centre.
        Set<UISceneCommonView>(hud.gameObject, "txtScore", Label("txtScore", hud, "0"), "txtKilledCount", Label("txtKilledCount", hud, ""),
            "imgHPBar", hpBar.GetComponent<Image>(), "imgBulletBar", Make("imgBulletBar", hud, typeof(Image)).GetComponent<Image>(),
            "levelOverView", levelOverView, "txtLevelOverResult", Label("txtResult", levelOverView.transform, ""),
            "txtLevelOverScore", Label("txtFinalScore", levelOverView.transform, ""), "radarScale", 0.5f,
            "radar", Make("radar", hud, typeof(RectTransform)).transform, "radarEnemyPrefab", Make("radarEnemy", prefabs, typeof(RectTransform)));

        GameObject tipView = Make("UITipView", canvas, typeof(RectTransform), typeof(UITipView));
        GameObject goldTarget = Make("goldTarget", tipView.transform, typeof(RectTransform));
        // The canvas centre is the centre of the 1280×720 screen, so (-560, 300) is 80 pixels from
        // the left edge and 60 pixels below the top.
        goldTarget.transform.localPosition = new Vector3(-560, 300, 0);
        GameObject scoreTip = Make("txtScoreTip", prefabs, typeof(RectTransform), typeof(Text), typeof(CanvasGroup), typeof(UITextTipView));
        Set<UITextTipView>(scoreTip, "duration", 0.5f, "toFontSize", 40);
        Set<UITipView>(tipView, "goldTarget", goldTarget.transform, "txtScoreTipPrefab", scoreTip,
            "imgGoldTipPrefab", Make("imgGold", prefabs, typeof(RectTransform), typeof(UIGoldTipView)));

        GameObject msTip = Make("MS_TipView", canvas, typeof(RectTransform), typeof(MS_TipView));
        Text txtTip = Label("txtTip", msTip.transform, "");
        // Starts hidden; MS_TipView.Show activates it.
        txtTip.gameObject.SetActive(false);
        Set<MS_TipView>(msTip, "txtTip", txtTip);

        GameObject guide = Make("MS_GuideCtrl", canvas, typeof(RectTransform), typeof(MS_GuideCtrl));
        GameObject guidePanel = Make("guidePanel", guide.transform, typeof(RectTransform));
        guidePanel.SetActive(false);
        Label("txtGuide", guidePanel.transform, type == Scene_TYPE.space ? "瞄准敌机，按住开火键射击" : "瞄准鱼儿，按住开火键捕鱼");
        Set<MS_GuideCtrl>(guide, "guidePanel", guidePanel);

        GameObject audio = Make("Audio", root, typeof(AudioSource), typeof(AudioPlayController));
        // Twenty clips named audio_0 to audio_19, so PlayAudio accepts indices 0 to 19.
        Set<AudioPlayController>(audio, "audioClips", Enumerable.Range(0, 20).Select(i => new AudioClip { name = "audio_" + i }).ToArray());

        // Each tuple is a template name and its maxHP.
        var npcs = type == Scene_TYPE.space ? new[] { ("plane_small", 10), ("plane_big", 20) } : new[] { ("fish_small", 10), ("fish_middle", 30), ("fish_big", 60) };
        TkswzSceneCtrl sceneCtrl = Set<TkswzSceneCtrl>(Make("TkswzSceneCtrl", root, typeof(TkswzSceneCtrl)),
            "npcPrefabs", npcs.Select(npc => Npc(npc.Item1, npc.Item2, prefabs)).ToArray(),
            "bronpos", SpawnDirections.Select((d, i) =>
            {
                Transform spawn = Make("bronpos_" + i, root).transform;
                // Negative pitch tilts forward upward, then yaw turns about y. Worked number:
                // direction (30, 10) gives about (29.6, 10.4, 51.2), 60 units from the origin,
                // where the AR camera starts.
                spawn.localPosition = Quaternion.Euler(-d.y, d.x, 0) * Vector3.forward * 60;
                return spawn;
            }).ToArray(),
            "effect_die", Make("effect_die", prefabs), "skyboxMaterials", skyboxes,
            "nguiCamer", Make("NGUICamera", root, typeof(Camera)).GetComponent<Camera>());
        sceneCtrl.scene_type = type;
        sceneCtrl.stars = Enumerable.Range(0, 3).Select(i => Make("stars_" + i, root)).ToArray();

        // Activating the root runs Awake on every script under it. Start and the first Update
        // follow on the next Engine.Frame.
        root.gameObject.SetActive(true);
    }

    private static GameObject Npc(string name, int maxHP, Transform prefabs)
    {
        // Tagged npc, with a radius-3 sphere for hits. The template stays asleep under Prefabs.
        GameObject npc = Make(name, prefabs, typeof(NpcCtrl), typeof(SphereCollider));
        npc.tag = "npc";
        npc.GetComponent<SphereCollider>().radius = 3;
        return Set<NpcCtrl>(npc, "maxHP", maxHP).gameObject;
    }

    private static Text Label(string name, Transform parent, string text)
    {
        Text label = Make(name, parent, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
        label.text = text;
        return label;
    }

    private static GameObject Make(string name, Transform parent, params Type[] components)
    {
        // RectTransform must go to the constructor, because the object's single Transform is
        // created there.
        GameObject go = new GameObject(name, components.Where(t => t == typeof(RectTransform)).ToArray());
        // Parenting before adding scripts means that under an inactive parent, the AddComponent
        // calls below skip Awake.
        go.transform.SetParent(parent, false);
        foreach (Type type in components.Where(t => t != typeof(RectTransform)))
        {
            go.AddComponent(type);
        }
        return go;
    }

    /// <summary>
    /// 像 Unity 读入场景那样，在 Awake 之前用反射给序列化字段赋值
    /// </summary>
    public static T Set<T>(GameObject go, params object[] fieldsAndValues) where T : Component
    {
        // If the object has no T, target is null and SetValue throws for an instance field.
        T target = go.GetComponent<T>();
        // An odd argument count throws IndexOutOfRangeException. A name not found on T throws
        // NullReferenceException, as do private fields declared only on a base class. A value of
        // the wrong type throws ArgumentException.
        for (int i = 0; i < fieldsAndValues.Length; i += 2)
        {
            typeof(T).GetField((string)fieldsAndValues[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .SetValue(target, fieldsAndValues[i + 1]);
        }
        return target;
    }
}
