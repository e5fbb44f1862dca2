// The host's part that Unity plays: it registers the scenes that example/Scenes.cs builds, loads the
// one named on the command line, and plays typed lines "SECONDS [INPUT...]", holding the inputs for
// that many seconds of 0.02 s frames. After each line it prints the text of each active Text.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        Load(args.Length > 0 ? args[0] : "Game");
        string line;
        while ((line = Console.ReadLine()) != null)
            Play(line);
    }

    public static void Load(string scene)
    {
        Engine.Scenes["Game"] = Scenes.Game;
        Engine.Scenes["Wheel"] = Scenes.Wheel;
        SceneManager.LoadScene(scene);
    }

    /// <summary>
    /// Inputs: a button or key by name (Throw, UpArrow), an axis as NAME=VALUE (Horizontal=-1),
    /// or mouse=X,Y for the left button held at that position. A line without seconds lasts 1 s.
    /// </summary>
    public static void Play(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries).ToList();
        float seconds = 1;
        if (words.Count > 0 && float.TryParse(words[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float typed)) {
            seconds = typed;
            words.RemoveAt(0);
        }
        Input.Held.Clear();
        Input.Axes.Clear();
        foreach (var word in words) {
            var parts = word.Split('=');
            if (parts.Length == 1) {
                Input.Held.Add(word);
            }
            else if (parts[0] == "mouse") {
                var xy = parts[1].Split(',').Select(Number).ToArray();
                Input.mousePosition = new Vector3(xy[0], xy[1], 0);
                Input.Held.Add("mouse0");
            }
            else {
                Input.Axes[parts[0]] = Number(parts[1]);
            }
        }
        for (int frame = 0; frame < Math.Round(seconds / Time.deltaTime); frame++)
            Engine.Step();
        foreach (var wheel in UnityEngine.Object.FindObjectsOfType<ExampleWheelController>())
            Console.WriteLine("_MotionAmount " + wheel.motionVectorRenderer.material.GetFloat("_MotionAmount"));
        Console.WriteLine("> " + string.Join(" | ", UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.text != "").Select(t => t.text)));
    }

    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);
}
