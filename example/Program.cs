using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part: loads a scene, runs the frames (50 a second) and turns typed commands into
/// input, printing the screen after each command.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Start(args.Length > 0 ? args[0] : "Stage00_Start");
        Console.Write(Screen());
        string line;
        while (!Engine.Quit && (line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length > 0)
            {
                Command(line);
                Console.Write(Screen());
            }
        }
    }

    /// <summary>
    /// A new run. The title's first frame sets the new run's stats (lives, ammo, water, food), as
    /// the game always begins there; then the named scene loads and runs its first frame.
    /// </summary>
    public static void Start(string scene)
    {
        Engine.Reset();
        Engine.SceneBuilder = Scenes.Build;
        Engine.Load("Stage00_Start");
        if (scene != "Stage00_Start")
        {
            Engine.Frame();
            Engine.Load(scene);
        }
        Engine.Frame();
    }

    /// <summary>wait S, press NAME, hold NAME, release NAME, axis NAME VALUE.</summary>
    public static void Command(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float number = 0f;
        bool known = words.Length == 2 && (words[0] == "press" || words[0] == "hold" || words[0] == "release")
            || words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out number)
            || words.Length == 3 && words[0] == "axis" && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out number);
        if (!known)
        {
            Console.WriteLine("unknown command: " + line.Trim() + " (wait S, press NAME, hold NAME, release NAME, axis NAME VALUE)");
            return;
        }
        switch (words[0])
        {
            case "wait":
                for (int frames = (int)Math.Round(number / Engine.FrameTime); frames > 0 && !Engine.Quit; frames--)
                {
                    Engine.Frame();
                }
                break;
            case "press":
                Input.Set(words[1], true);
                Engine.Frame();
                Input.Set(words[1], false);
                break;
            case "hold":
            case "release":
                Input.Set(words[1], words[0] == "hold");
                break;
            case "axis":
                Input.SetAxis(words[1], number);
                break;
        }
    }

    /// <summary>
    /// The scene and its scaled time, then for each active object: its Text if it shows something,
    /// its width if it is a bar, its position (and sprite) if its SpriteRenderer is on, and its
    /// clip and volume if its AudioSource plays.
    /// </summary>
    public static string Screen()
    {
        var screen = new StringBuilder("-- " + Engine.SceneName + " at " + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + " s\n");
        foreach (GameObject go in Engine.Objects.Where(go => go.activeInHierarchy))
        {
            Text text = go.GetComponent<Text>();
            if (text != null && text.text.Length > 0 && text.color.a > 0f)
            {
                screen.AppendLine(go.name + ": " + text.text);
            }
            Image image = go.GetComponent<Image>();
            if (image != null && go.name.EndsWith("Bar"))
            {
                screen.AppendLine(go.name + ": " + image.rectTransform.sizeDelta.x.ToString(CultureInfo.InvariantCulture));
            }
            SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
            if (sprite != null && sprite.enabled)
            {
                Vector3 at = go.transform.position;
                screen.AppendLine(go.name + ": " + (sprite.sprite != null ? sprite.sprite.name + " " : "") + "at "
                    + at.x.ToString("0.0", CultureInfo.InvariantCulture) + ", " + at.y.ToString("0.0", CultureInfo.InvariantCulture));
            }
            AudioSource audio = go.GetComponent<AudioSource>();
            if (audio != null && audio.isPlaying)
            {
                screen.AppendLine(go.name + ": " + (audio.clip != null ? audio.clip.name + ", " : "") + "volume " + audio.volume.ToString("0.00", CultureInfo.InvariantCulture));
            }
        }
        return screen.ToString();
    }
}
