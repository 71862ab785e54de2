/*
 * Runs the game from the console: builds the space scene, or the fish scene if the first argument
 * is fish, then reads commands until end of input. wait and fire advance fixed 1/30 s frames, and
 * after each frame Show prints every active text or fill bar whose value changed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 宿主：搭好场景，每帧 1/30 秒地运行，读玩家输入的命令，打印屏幕上的变化
/// </summary>
public static class Program
{
    /// <summary>
    /// Holds the previous frame's values and is replaced each frame, so a graphic that was hidden
    /// is printed again when it reappears.
    /// </summary>
    private static Dictionary<Graphic, string> shown = new Dictionary<Graphic, string>();

    public static void Main(string[] args)
    {
        GameScene.Build(args.Length > 0 && args[0] == "fish" ? Scene_TYPE.fish : Scene_TYPE.space);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            float[] numbers = new float[2];
            bool ok = words.Length > 0;
            for (int i = 1; i < words.Length && i < 3; i++)
            {
                ok &= float.TryParse(words[i], NumberStyles.Float, CultureInfo.InvariantCulture, out numbers[i - 1]);
            }
            // The key is the first word plus the argument count, so "look 30 10" becomes "look 2".
            // A number that fails to parse empties the key and prints the usage text.
            string command = ok ? words[0] + " " + (words.Length - 1) : "";
            if (command == "wait 1") Run(numbers[0]);
            else if (command == "fire 1") Run(numbers[0], true);
            else if (command == "look 2") Camera.main.transform.rotation = Quaternion.Euler(-numbers[1], numbers[0], 0);
            else if (command == "reload 0") PlayerCtrl.Instance.Cock();
            else Console.WriteLine("usage: wait S | look YAW PITCH | fire S | reload");
        }
    }

    /// <summary>
    /// 让 seconds 秒过去；fire 为真时每帧按住开火键
    /// </summary>
    public static void Run(float seconds, bool fire = false)
    {
        // For example, wait 0.5 runs 15 frames.
        for (int i = 0; i < Math.Round(seconds * 30); i++)
        {
            if (fire) PlayerCtrl.Instance.Shoot();
            Engine.Frame(1 / 30f);
            Show();
        }
    }

    /// <summary>
    /// 打印激活的文字与进度条的新内容
    /// </summary>
    private static void Show()
    {
        var now = new Dictionary<Graphic, string>();
        foreach (Graphic graphic in UnityEngine.Object.FindObjectsOfType<Graphic>())
        {
            string old, value = graphic is Text text ? text.text
                : graphic is Image image ? image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture) : "";
            if (value != "" && (!shown.TryGetValue(graphic, out old) || old != value))
            {
                Console.WriteLine($"[{Time.time,6:0.00}] {graphic.gameObject.name}: {value}");
            }
            now[graphic] = value;
        }
        shown = now;
    }
}
