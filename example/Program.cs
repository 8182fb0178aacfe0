// The host's part: starts the game on the engine stand-in, runs its frames, takes the player's
// input as typed commands (one a line) and prints what the screen shows after each.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public const float FrameTime = 1f / 60f;

    public static void Main(string[] args)
    {
        EngineHost.PersistentDataPath = Path.GetFullPath(args.Length > 0 ? args[0] : "save");
        Directory.CreateDirectory(EngineHost.PersistentDataPath);
        Scenes.Install();
        Scenes.Load("Menu");
        Console.WriteLine(Screen());
        string line;
        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            if (line.Trim().Length == 0) continue;
            Console.WriteLine(Run(line.Trim()) ?? Screen());
        }
    }

    /// <summary>Runs one command; an error text when it can't be done.</summary>
    public static string Run(string command)
    {
        var words = command.Split(' ', 2);
        var argument = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "left": case "right": case "up": case "down":
                return Swipe(words[0]);
            case "tap":
                return Tap(argument);
            case "press": case "release":
                return Point(words[0] == "press", argument);
            case "wait":
                Wait(float.Parse(argument, System.Globalization.CultureInfo.InvariantCulture));
                return null;
            case "key":
                EngineHost.PressKey(Enum.Parse<KeyCode>(argument));
                Wait(2 * FrameTime);
                return null;
            case "slide":
                var parts = argument.Split(' ');
                var slider = UnityEngine.Object.FindObjectsOfType<Slider>().FirstOrDefault(s => s.name == parts[0]);
                if (slider == null) return "no slider " + parts[0];
                slider.value = float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture);
                Wait(FrameTime);
                return null;
            default:
                return "unknown command: " + command;
        }
    }

    public static void Wait(float seconds)
    {
        for (float t = 0; t < seconds && !EngineHost.QuitRequested; t += FrameTime) EngineHost.Frame(FrameTime);
    }

    /// <summary>A drag through the swipe detector's handlers, then frames until the player
    /// rests (a quarter second without moving).</summary>
    public static string Swipe(string direction)
    {
        var detector = UnityEngine.Object.FindObjectOfType<SwipeDetector>();
        if (detector == null) return Scroll(direction);
        // As the event system does, a dialog over the screen takes the drag.
        if (UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().Any(b => b.GetType().BaseType.Name.StartsWith("DialogSingleton")))
            return "a dialog covers the screen";
        var start = new Vector2(EngineHost.ScreenWidth / 2f, EngineHost.ScreenHeight / 2f);
        var move = direction == "left" ? new Vector2(-300, 0) : direction == "right" ? new Vector2(300, 0) :
                   direction == "up" ? new Vector2(0, 300) : new Vector2(0, -300);
        detector.OnBeginDrag(new PointerEventData { position = start });
        detector.OnDrag(new PointerEventData { position = start + move });
        var player = UnityEngine.Object.FindObjectOfType<PlayerController>();
        int still = 0;
        for (int i = 0; i < 600 && still < 15 && player != null; i++)
        {
            var before = player.transform.position;
            EngineHost.Frame(FrameTime);
            still = player != null && player.transform.position == before ? still + 1 : 0;
        }
        return null;
    }

    /// <summary>Drags a snapping scroll by one element, as the UI's scroll does (a swipe left
    /// shows the next), then frames while it snaps.</summary>
    static string Scroll(string direction)
    {
        var snap = UnityEngine.Object.FindObjectOfType<SnapScrollRect>();
        if (snap == null || (direction != "left" && direction != "right")) return "nothing takes swipes here";
        var content = snap.GetComponent<ScrollRect>().content;
        snap.OnBeginDrag(new PointerEventData());
        content.anchoredPosition += new Vector2(direction == "left" ? Layout.Spacing : -Layout.Spacing, 0);
        snap.OnEndDrag(new PointerEventData());
        Wait(0.5f);
        return null;
    }

    /// <summary>Clicks the first active button named so or showing that text, then runs a
    /// second of frames.</summary>
    public static string Tap(string name)
    {
        var button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.interactable &&
            (b.name == name || b.transform.Cast<Transform>().Any(c => c.gameObject.activeSelf && c.GetComponent<Text>() is Text t && t.enabled && t.text == name)));
        if (button == null) return "no button " + name;
        button.onClick.Invoke();
        Wait(1f);
        return null;
    }

    /// <summary>The pointer pressed on or released from the first active object so named, as the
    /// event system sends it (enter then down, or up then exit), then one frame.</summary>
    static string Point(bool press, string name)
    {
        var target = UnityEngine.Object.FindObjectsOfType<Transform>().FirstOrDefault(t => t.name == name)?.gameObject;
        if (target == null) return "no object " + name;
        var data = new PointerEventData();
        if (press)
        {
            target.GetComponent<IPointerEnterHandler>()?.OnPointerEnter(data);
            target.GetComponent<IPointerDownHandler>()?.OnPointerDown(data);
        }
        else
        {
            target.GetComponent<IPointerUpHandler>()?.OnPointerUp(data);
            target.GetComponent<IPointerExitHandler>()?.OnPointerExit(data);
        }
        Wait(FrameTime);
        return null;
    }

    /// <summary>The active scene, then the texts and pictures on screen, a button's on one line in
    /// brackets.</summary>
    public static string Screen()
    {
        var screen = new System.Text.StringBuilder("== " + SceneManager.GetActiveScene().name + "\n");
        foreach (var canvas in UnityEngine.Object.FindObjectsOfType<Canvas>()) Describe(canvas.transform, screen);
        return (screen + Maze()).TrimEnd();
    }

    /// <summary>The maze seen from above, a character a tile, north up: # wall, . ground,
    /// P player, D diamond, c coin, C chest, ^ raised spike, v lowered spike, M monster, E end point.</summary>
    public static string Maze()
    {
        var marks = new System.Collections.Generic.Dictionary<(int x, int y), char>();
        var tiles = new System.Collections.Generic.List<(int x, int y)>();
        foreach (var c in UnityEngine.Object.FindObjectsOfType<Collider>().Where(c => c.enabled || c.GetComponent<Spike>() != null))
        {
            var invoker = c.GetComponent<ColliderInvoker>();
            var mark = c.gameObject.layer == Editor.WallLayer ? '#' : c.gameObject.layer == Editor.GroundLayer ? '.' :
                c.GetComponent<PlayerController>() != null ? 'P' : c.GetComponent<Monster>() != null ? 'M' : c.GetComponent<Chest>() != null ? 'C' :
                c.GetComponent<Spike>() != null ? (c.enabled ? '^' : 'v') : invoker == null ? ' ' :
                invoker.messengerEvent == "OnDiamondCollected" ? 'D' : invoker.messengerEvent == "OnCoinCollected" ? 'c' :
                invoker.messengerEvent == "OnGameEnded" ? 'E' : ' ';
            var at = (Mathf.RoundToInt(c.transform.position.x), Mathf.RoundToInt(c.transform.position.z));
            if (mark == '#' || mark == '.') tiles.Add(at);
            if (mark != ' ' && (!marks.TryGetValue(at, out var old) || Rank(mark) > Rank(old))) marks[at] = mark;
        }
        if (tiles.Count == 0) return "";
        var rows = new System.Text.StringBuilder("\n");
        for (int y = tiles.Max(k => k.y); y >= tiles.Min(k => k.y); y--)
        {
            for (int x = tiles.Min(k => k.x); x <= tiles.Max(k => k.x); x++) rows.Append(marks.TryGetValue((x, y), out var m) ? m : ' ');
            rows.Append('\n');
        }
        return rows.ToString();
    }

    static int Rank(char mark) => " .#EcvDC^MP".IndexOf(mark);

    static void Describe(Transform t, System.Text.StringBuilder screen)
    {
        if (!t.gameObject.activeSelf || t.localScale.x == 0) return;
        if (t.GetComponent<Button>() != null)
        {
            var tokens = t.GetComponentsInSubtree().ToList();
            if (tokens.Count > 0) screen.Append("[ " + string.Join(" ", tokens) + " ]\n");
            return;
        }
        var own = Tokens(t).ToList();
        if (own.Count > 0) screen.Append(string.Join(" ", own) + "\n");
        foreach (Transform child in t) Describe(child, screen);
    }

    static System.Collections.Generic.IEnumerable<string> GetComponentsInSubtree(this Transform t)
    {
        if (!t.gameObject.activeSelf || t.localScale.x == 0) yield break;
        foreach (var token in Tokens(t)) yield return token;
        foreach (Transform child in t)
            foreach (var token in child.GetComponentsInSubtree()) yield return token;
    }

    static System.Collections.Generic.IEnumerable<string> Tokens(Transform t)
    {
        if (t.GetComponent<Text>() is Text text && text.enabled && text.text.Length > 0) yield return text.text;
        if (t.GetComponent<Image>() is Image image && image.enabled && image.sprite != null) yield return image.sprite.name;
    }
}
