/*
 * Drives the game through a simulated engine. Gameplay tests build a space or fish scene and
 * advance game time with Program.Run, while component tests clear the engine and step it with
 * Engine.Frame. Objects are checked by component type or by name. Helpers find every live object
 * of a type, count or read named UI elements, and pump time until a living enemy exists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

//引擎的场景是静态的，测试逐个运行
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    private static T[] All<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectsOfType<T>();
    /// <summary>
    /// Matches names exactly, so instantiated prefabs must be counted with their "(Clone)" suffix,
    /// as in "radarEnemy(Clone)".
    /// </summary>
    private static int Count(string name) => All<Transform>().Count(t => t.gameObject.name == name);
    /// <summary>
    /// First throws if no Text has that name, so a missing label fails the test rather than
    /// yielding null.
    /// </summary>
    private static string TextOf(string name) => All<Text>().First(t => t.gameObject.name == name).text;
    private static float Fill(string name) => All<Image>().First(i => i.gameObject.name == name).fillAmount;

    private static void Start(Scene_TYPE type)
    {
        GameScene.Build(type);
        Program.Run(9);
    }

    private static NpcCtrl WaitForEnemy()
    {
        // Polls in 0.1 s steps for at most 100 steps (10 s of game time); if nothing spawns, the
        // First below throws.
        for (int i = 0; i < 100 && !All<NpcCtrl>().Any(n => n.HP > 0); i++) Program.Run(0.1f);
        return All<NpcCtrl>().First(n => n.HP > 0);
    }

    private static void KillEnemies(int count)
    {
        // Each kill first waits for a living enemy, so the loop keeps pace with spawning.
        for (int i = 0; i < count; i++) WaitForEnemy().Hurt(1000);
    }

    [Fact]
    public void SpaceBattle_ThreeLevelsWithTransitionsToTheEndPanel()
    {
        Start(Scene_TYPE.space);
        // Looks straight up, the direction the bullet test uses to fire without hitting anything.
        Camera.main.transform.rotation = Quaternion.Euler(-90, 0, 0);
        Assert.Equal("0/10", TextOf("txtKilledCount"));
        Vector3 spawned = WaitForEnemy().transform.position;
        Assert.Contains(All<Transform>(), t => t.gameObject.name.StartsWith("bronpos") && t.position.Equals(spawned));
        Assert.Equal(All<NpcCtrl>().Length, Count("radarEnemy(Clone)"));
        Program.Run(40);
        // Ten live enemies after a further 40 s shows spawning stops at the first level's kill
        // target of 10.
        Assert.Equal(10, All<NpcCtrl>().Length);
        // Level n advances after n*10 kills (10, then 20); the third level's target of 40 is
        // killed after the loop.
        for (int level = 1; level <= 2; level++)
        {
            KillEnemies(level * 10);
            Assert.Equal("进入下一关！", TextOf("txtTip"));
            // After 2.5 s the enemies are cleared, the UI is hidden and the shuttle effect shows;
            // 8.8 s later the UI returns with the next skybox.
            Program.Run(2.5f);
            Assert.Empty(All<NpcCtrl>());
            Assert.False(UGUICamera.Instance.gameObject.activeSelf);
            Assert.True(Camera.main.transform.Find("effect_shuttle").gameObject.activeSelf);
            Program.Run(8.8f);
            Assert.True(UGUICamera.Instance.gameObject.activeSelf);
            Assert.Equal("skybox_" + (level + 1), Camera.main.GetComponent<Skybox>().material.name);
            Assert.Equal("0/" + level * 20, TextOf("txtKilledCount"));
            PlayerCtrl.Instance.Shoot();
            // One shot spends one round: the second weapon holds 50 (49/50 left) and the third
            // holds 12 (11/12), matching the weapon table.
            Assert.Equal(level == 1 ? 49 / 50f : 11 / 12f, Fill("imgBulletBar"), 3);
            // Only the third level's weapon fires homing missiles.
            Assert.Equal(level == 2, All<TK_FollowBulletCtrl>().Any());
        }
        KillEnemies(40);
        Assert.Equal("胜利", TextOf("txtResult"));
        Assert.Equal(TextOf("txtScore"), TextOf("txtFinalScore"));
    }

    [Fact]
    public void FishHunt_CoinsPayTheScoreUntilTheTimeIsOver()
    {
        var output = new StringWriter();
        // Sound playback is written to the console, so capturing stdout lets the test check which
        // clip played.
        Console.SetOut(output);
        Start(Scene_TYPE.fish);
        NpcCtrl fish = WaitForEnemy();
        // Killing a fish is worth its maximum HP in points.
        int score = fish.MaxHP;
        fish.Hurt(score);
        Assert.Contains("sound: audio_19", output.ToString());
        Text tip = All<UITextTipView>().Single().GetComponent<Text>();
        Assert.Equal("+ " + score, tip.text);
        // One coin per started 20 points, all at distinct positions; for example, 30 points gives
        // (30+19)/20 = 2 coins.
        Assert.Equal((score + 19) / 20, All<UIGoldTipView>().Select(g => g.GetComponent<RectTransform>().anchoredPosition).Distinct().Count());
        Program.Run(1);
        Assert.Equal(40, tip.fontSize);
        Assert.Equal("0", TextOf("txtScore"));
        // The score label changes only after the coin and tip animation, 3.5 s after the kill.
        Program.Run(2.5f);
        Assert.Equal(score.ToString(), TextOf("txtScore"));
        Assert.Empty(All<UITextTipView>());
        // The fish round is timed: the bar still shows time left 170 s later but is empty 10 s
        // after that, and running out of time counts as a win.
        Program.Run(170);
        Assert.True(Fill("imgHPBar") > 0);
        Program.Run(10);
        Assert.Equal(0, Fill("imgHPBar"));
        Assert.Equal("胜利", TextOf("txtResult"));
    }

    [Fact]
    public void Weapon_FiresWithAmmoAndRateAndReloads()
    {
        Start(Scene_TYPE.space);
        Camera.main.transform.rotation = Quaternion.Euler(-90, 0, 0);
        PlayerCtrl.Instance.Shoot();
        PlayerCtrl.Instance.Shoot();
        // The second Shoot comes too soon for the fire rate, so only one bullet exists.
        Assert.Single(All<TK_BulletCtrl>());
        // The first weapon holds 30 rounds, and one has been spent.
        Assert.Equal(29 / 30f, Fill("imgBulletBar"), 3);
        Program.Run(10, true);
        Assert.Equal(0, Fill("imgBulletBar"));
        Assert.Empty(All<TK_BulletCtrl>());
        PlayerCtrl.Instance.Cock();
        Assert.Equal(1, Fill("imgBulletBar"));
    }

    [Fact]
    public void StraightBullet_HitsWhereTheCameraLooksElseExpires()
    {
        Start(Scene_TYPE.space);
        Transform eye = Camera.main.transform;
        NpcCtrl npc = WaitForEnemy();
        eye.rotation = Quaternion.LookRotation(npc.transform.position - eye.position);
        PlayerCtrl.Instance.Shoot();
        Program.Run(0.5f);
        // The hit enemy may already be destroyed, and Unity's null comparison covers that outcome
        // as well as a damaged one.
        Assert.True(npc == null || npc.HP < npc.MaxHP);
        Assert.NotEqual(0, Count("effect_hit(Clone)"));
        Assert.Empty(All<TK_BulletCtrl>());
        eye.rotation = Quaternion.Euler(-90, 0, 0);
        PlayerCtrl.Instance.Shoot();
        // A bullet that misses lives between 0.9 and 1.1 s before expiring.
        Program.Run(0.9f);
        Assert.Single(All<TK_BulletCtrl>());
        Program.Run(0.2f);
        Assert.Empty(All<TK_BulletCtrl>());
    }

    [Fact]
    public void HomingMissile_LocksAnEnemyInViewAndHitsIt()
    {
        Start(Scene_TYPE.fish);
        Transform eye = Camera.main.transform;
        NpcCtrl locked = WaitForEnemy();
        // Aiming 20° to one side still keeps the enemy in view, so the missile locks on and
        // reaches it within two seconds.
        eye.rotation = Quaternion.LookRotation(locked.transform.position - eye.position) * Quaternion.Euler(0, 20, 0);
        PlayerCtrl.Instance.ShootBulletFollowTarget();
        Program.Run(2);
        Assert.True(locked == null || locked.HP < locked.MaxHP);
        eye.rotation = Quaternion.Euler(0, 180, 0);
        // Facing the opposite way, no enemy is in view and the lookup returns null.
        Assert.True(TkswzSceneCtrl.Instance.GetNpcInCamera() == null);
    }

    [Fact]
    public void Enemy_DiesOnceAndLeavesTheRadarAndTheCount()
    {
        Start(Scene_TYPE.space);
        NpcCtrl npc = WaitForEnemy();
        int deaths = 0;
        npc.OnDie += n => deaths++;
        // Leaves 1 HP; the next 5-point hit kills, and the one after is ignored, so OnDie fires
        // once.
        npc.Hurt(npc.MaxHP - 1);
        Assert.Equal(1, npc.HP);
        npc.Hurt(5);
        npc.Hurt(5);
        Assert.Equal(1, deaths);
        Assert.Equal("1/10", TextOf("txtKilledCount"));
        // Destroy takes effect only once the engine advances a frame.
        Program.Run(0.1f);
        Assert.True(npc == null);
        Assert.Equal(All<NpcCtrl>().Length, Count("radarEnemy(Clone)"));
    }

    [Fact]
    public void Gradient_ColoursTheMeshFromBottomToTop()
    {
        Engine.Clear();
        var vertices = new List<UIVertex>();
        new GameObject("label", typeof(RectTransform), typeof(Text), typeof(Gradient)).GetComponent<Text>().BuildMesh().GetUIVertexStream(vertices);
        // The label's mesh streams as six vertices (two triangles).
        Assert.Equal(6, vertices.Count);
        // Vertices above the origin are coloured white and the rest black.
        Assert.All(vertices, v => Assert.Equal(v.position.y > 0 ? (Color32)Color.white : Color.black, v.color));
    }

    private static RawImageAnimation Animation(bool loop)
    {
        GameObject go = new GameObject("animation", typeof(RectTransform), typeof(RawImage), typeof(RawImageAnimation));
        return GameScene.Set<RawImageAnimation>(go, "isLoop", loop, "textures", Enumerable.Range(0, 5).Select(i => new Texture()).ToArray());
    }

    [Fact]
    public void FrameAnimation_PlaysLoopsStopsAndWavesTakeAFreeOne()
    {
        Engine.Clear();
        RawImageAnimation once = Animation(false), loop = Animation(true);
        once.Play();
        loop.Play();
        // After six 0.05 s frames, the non-looping clip has stopped and hidden its image, while
        // the looping one is still playing.
        for (int i = 0; i < 6; i++) Engine.Frame(0.05f);
        Assert.False(once.Playing || once.GetComponent<RawImage>().enabled);
        Assert.True(loop.Playing);
        loop.Stop();
        Assert.False(loop.Playing);

        RawImageAnimation[] animations = { Animation(false), Animation(false), Animation(false) };
        TK_WavesView waves = GameScene.Set<TK_WavesView>(new GameObject("waves", typeof(TK_WavesView)), "rawImageAnimations", animations);
        // Each Show starts one more idle animation.
        for (int i = 0; i < 3; i++)
        {
            waves.Show();
            Engine.Frame(0.05f);
        }
        Assert.All(animations, a => Assert.True(a.Playing));
        // With none idle, Show restarts the first animation at frame 0, while the second keeps its
        // frame index of 2.
        waves.Show();
        Assert.Equal(0, animations[0].CurrTextureIndex);
        Assert.Equal(2, animations[1].CurrTextureIndex);
    }

    [Fact]
    public void ParticleScale_GrowsAndShrinks()
    {
        Engine.Clear();
        ParticleScale scale = new GameObject("effect", typeof(ParticleSystem), typeof(ParticleScale)).GetComponent<ParticleScale>();
        scale.UpdateScale(0.5f);
        // Scaling by 0.5 gives a start speed of 7.5, and reducing by 0.5 gives a start size of
        // 0.75.
        Assert.Equal(7.5f, scale.particle.startSpeed);
        scale.ReduceScale(0.5f);
        Assert.Equal(0.75f, scale.particle.startSize);
        // UpdateScale must not throw on an object without a ParticleSystem.
        new GameObject("none", typeof(ParticleScale)).GetComponent<ParticleScale>().UpdateScale(0.5f);
    }

    [Fact]
    public void Rotation_SpinsAboutTheUpAxis()
    {
        Engine.Clear();
        Transform galaxy = new GameObject("galaxy", typeof(Galaxy_Rotation_01)).transform;
        Engine.Frame(1);
        // One second turns forward by -10° (π/18) about the up axis, so forward.x equals -sin 10°
        // and forward.y stays 0.
        Assert.Equal(-MathF.Sin(MathF.PI / 18), galaxy.forward.x, 4);
        Assert.Equal(0, galaxy.forward.y, 4);
    }
}
