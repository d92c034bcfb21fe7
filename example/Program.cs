// The start. It does the engine's part and no more: registers what Unity's scene files would
// hold, loads "Loader", then reads typed commands, one a line, and runs one frame after each.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Nothing is built here: each builder runs later, when Engine.Load or a scene switch asks for
    /// that name, and makes fresh objects each time.
    /// </summary>
    public static void RegisterScenes()
    {
        Engine.Scene("Loader", () =>
        {
            var manager = new GameObject("GameManager");
            // The one-pixel overlay and the one-sample 44100 Hz clips give GameManager and
            // AudioManager non-null assets to draw and play.
            manager.AddComponent<GameManager>().ModalOverlay = new Texture2D(1, 1);
            var audio = manager.AddComponent<AudioManager>();
            audio.MusicClip = AudioClip.Create("music", 1, 1, 44100, false);
            audio.ButtonTappedClip = AudioClip.Create("button", 1, 1, 44100, false);
            audio.MovedClip = AudioClip.Create("move", 1, 1, 44100, false);
            new GameObject("Loader").AddComponent<Loader>();
        });
        Engine.Scene("Menu", () => new GameObject("Menu").AddComponent<Menu>());
        Engine.Scene("LeaderBoard", () =>
        {
            new GameObject("LeaderBoard").AddComponent<LeaderBoard>();
            var podium = new GameObject("Podium");
            // Places 1 to 3 become children of Podium named "1", "2" and "3", each with a Name
            // text child that has its own Shadow text child.
            for (var place = 1; place <= 3; place++)
            {
                var image = Child(podium, place.ToString());
                image.AddComponent<PodiumImage>();
                image.AddComponent<MeshRenderer>();
                var name = Child(image, "Name");
                name.AddComponent<TextMesh>();
                Child(name, "Shadow").AddComponent<TextMesh>();
            }
        });
        Engine.Scene("InGame", () =>
        {
            var inGame = new GameObject("InGame").AddComponent<InGame>();
            // Prefab takes the template out of the scene, so only the copies InGame instantiates
            // take part in frames.
            inGame.BarrierPrefab = Prefab<Barrier>("Barrier");
            inGame.CloudPrefab = Prefab<Cloud>("Cloud");
            var player = new GameObject("Player");
            player.AddComponent<PlayerController>();
            var collider = Child(player, "PlayerCollider");
            collider.AddComponent<PlayerCollider>();
            collider.AddComponent<Rigidbody2D>();
            collider.AddComponent<Collider2D>();
            var score = new GameObject("Score");
            score.AddComponent<Score>();
            score.AddComponent<TextMesh>();
            new GameObject("Instructions").AddComponent<Instructions>();
        });
    }

    private static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        // Parenting through the transform lets Engine remove the whole tree when the root goes.
        child.transform.parent = parent.transform;
        return child;
    }

    private static GameObject Prefab<T>(string name) where T : Component, new()
    {
        var prefab = new GameObject(name);
        prefab.AddComponent<T>();
        prefab.AddComponent<Rigidbody2D>();
        return Engine.Prefab(prefab);
    }

    public static void Main()
    {
        RegisterScenes();
        // Load builds Loader at once, and this single frame runs its scripts' Start before any
        // command is read.
        Engine.Load("Loader");
        Engine.Frames(1);
        string line;
        // Stops at end of input or once Application.Quit has been called; a blank line is skipped
        // without running a frame.
        while (!Engine.HasQuit && (line = Console.ReadLine()) != null)
        {
            var words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            Console.WriteLine("> " + line.Trim());
            try
            {
                Run(words);
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
            {
                Console.WriteLine("Commands: tap X Y | key Escape | tilt X | axis X | drag X Y DY | send OBJECT MESSAGE | wait SECONDS | screen");
            }
        }
    }

    /// <summary>
    /// A command only sets input or queues a message, and the frame at the end consumes it; taps,
    /// keys and touches are cleared after that frame's OnGUI, while tilt and axis stay set.
    /// </summary>
    private static void Run(string[] words)
    {
        switch (words[0])
        {
            case "tap": Engine.Tap(Number(words[1]), Number(words[2])); break;
            case "key": Engine.Key((KeyCode)Enum.Parse(typeof(KeyCode), words[1])); break;
            case "tilt": Engine.Tilt(Number(words[1])); break;
            case "axis": Engine.Axis(Number(words[1])); break;
            case "drag": Engine.Drag(Number(words[1]), Number(words[2]), Number(words[3])); break;
            case "send":
                if (!Engine.Send(words[1], words[2])) Console.WriteLine("No object named " + words[1]);
                break;
            case "wait":
                // Counts the frame Run adds: with a deltaTime of 0.02, "wait 1" gives Round(50) -
                // 1 = 49 frames plus one, 50 in all; "wait 0" asks for -1 and runs none here.
                Engine.Frames((int)Math.Round(Number(words[1]) / Time.deltaTime) - 1);
                break;
            case "screen": break;
            default: throw new ArgumentException(words[0]);
        }
        Engine.Frames(1);
        // The frame runs first, so the text shows what that frame's OnGUI drew.
        if (words[0] == "screen") Console.WriteLine(Engine.ScreenText());
    }

    private static float Number(string word)
    {
        // Invariant culture makes "0.5" parse the same whatever the machine's locale.
        return float.Parse(word, CultureInfo.InvariantCulture);
    }
}
