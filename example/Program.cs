// The host's part, which Unity does for the real game: the scenes Menu, Cutscene and Game built in
// code on the stand-in engine of stubs/UnityEngine, and a loop that plays typed keys frame by frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public static class Scenes
{
    /// <summary>The running scene's buttons by name, each doing what its click is wired to.</summary>
    public static Dictionary<string, Action> buttons = new Dictionary<string, Action>();
    public static GameManager gm;
    static readonly string[] digits = { "zer", "one", "two", "thr", "fou", "fiv", "six", "sev", "eig", "nin" };

    public static void Register()
    {
        Engine.builders["Menu"] = Menu;
        Engine.builders["Cutscene"] = Film;
        Engine.builders["Game"] = Game;
    }

    static GameObject Make(string name, Transform parent = null, float x = 0f, float y = 0f)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.position = new Vector3(x, y, 0f);
        return go;
    }

    static T Add<T>(string name, Transform parent = null, float x = 0f, float y = 0f) where T : Component, new()
    {
        return Make(name, parent, x, y).AddComponent<T>();
    }

    static void Menu()
    {
        SceneChange play = Add<SceneChange>("Play");
        play.sceneName = "Cutscene";
        buttons = new Dictionary<string, Action> { ["Play"] = play.change, ["Quit"] = Add<ExitGame>("Quit").Quit };
    }

    static void Film()
    {
        GameObject film = Make("Film");
        film.AddComponent<VideoPlayer>();
        film.AddComponent<AudioSource>();
        film.AddComponent<Cutscene>();
        SceneChange skip = Add<SceneChange>("Skip");
        skip.sceneName = "Game";
        buttons = new Dictionary<string, Action> { ["Skip"] = skip.change };
    }

    static void Game()
    {
        buttons = new Dictionary<string, Action>();
        gm = Add<GameManager>("GameManager");
        gm.main = Add<Camera>("Main Camera");
        gm.Q = Make("Q", null, -20f, 20f).transform;
        gm.E = Make("E", null, 20f, 20f).transform;
        gm.Z = Make("Z", null, -20f, -20f).transform;
        gm.C = Make("C", null, 20f, -20f).transform;
        gm.tidebreaker = Add<ParticleSystem>("Tidebreaker").gameObject;
        gm.pauseUI = Screen("Pause");
        gm.gameUI = Screen("HUD");
        gm.startUI = Screen("Start", "Wave1", "Wave2");
        gm.defeatUI = Screen("Defeat", "Defeat1", "Defeat2", "Defeat3");
        gm.clearUI = Screen("Shop", "Wave1", "Wave2", "Money");
        for (int i = 1; i <= 4; i++)
        {
            Texts(Make(i.ToString(), gm.clearUI.transform).transform, "pBank", "reson", "efCon", "fOWir", "emGen", "rigRe");
        }

        Generator core = Add<Generator>("Core");
        core.energyMax = 3000f;
        Tower ur = MakeTower("Tower UR", 20f, 20f), ll = MakeTower("Tower LL", -20f, -20f);
        Tower ul = MakeTower("Tower UL", -20f, 20f), lr = MakeTower("Tower LR", 20f, -20f);
        gm.nodes = new List<Node> { core, ur, ll, ul, lr };
        // An enemy walks on to the last live neighbor, so this order takes it round the ring.
        ur.neighbors = new List<GameObject> { ul.gameObject, lr.gameObject };
        lr.neighbors = new List<GameObject> { ur.gameObject, ll.gameObject };
        ll.neighbors = new List<GameObject> { lr.gameObject, ul.gameObject };
        ul.neighbors = new List<GameObject> { ll.gameObject, ur.gameObject };
        foreach (Node n in gm.nodes)
        {
            n.gm = gm;
            if (n is Tower)
            {
                gm.spawns.Add(new Spawn { position = n.transform.position * 2f, start = n });
            }
        }

        gm.enemy = Engine.Prefab("Enemy");
        gm.enemy.tag = "Enemy";
        Enemy enemy = gm.enemy.AddComponent<Enemy>();
        enemy.maxhealth = 100f;
        enemy.speed = 5f;
        enemy.splat = gm.enemy.AddComponent<ParticleSystem>();
        gm.enemy.AddComponent<Rigidbody2D>();
        gm.enemy.AddComponent<Collider2D>();

        Minimap map = Add<Minimap>("Minimap", gm.gameUI.transform);
        map.gm = gm;
        map.timer = Add<Text>("Timer", map.transform);
        foreach (FieldInfo f in typeof(Minimap).GetFields())
        {
            if (f.FieldType == typeof(Sprite))
            {
                f.SetValue(map, new Sprite { name = f.Name });
            }
            else if (f.FieldType == typeof(Image))
            {
                Image image = Add<Image>(f.Name, map.transform);
                f.SetValue(map, image);
                // The core and tower images, not the links, show energy on three digits.
                if (!f.Name.Contains("2"))
                {
                    Transform power = Make("Power", image.transform).transform;
                    foreach (string d in new[] { "DigitIII", "DigitII", "DigitI" })
                    {
                        Add<Image>(d, power);
                    }
                }
            }
        }
    }

    static Canvas Screen(string name, params string[] texts)
    {
        Canvas c = Add<Canvas>(name);
        c.enabled = false;
        Texts(c.transform, texts);
        return c;
    }

    static void Texts(Transform parent, params string[] names)
    {
        foreach (string n in names)
        {
            Add<Text>(n, parent);
        }
    }

    static Tower MakeTower(string name, float x, float y)
    {
        Tower t = Add<Tower>(name, null, x, y);
        t.energyMax = 1000f;
        t.tower = t.gameObject.AddComponent<SpriteRenderer>();
        Barrier barrier = Trigger<Barrier>("Barrier", t, 5f);
        barrier.ourNode = t;
        t.barrier = barrier.gameObject.AddComponent<SpriteRenderer>();
        Trigger<Structure>("Structure", t, 2f).ourNode = t;
        Trigger<Shockwave>("Shockwave", t, 0.4f).ourNode = t;
        t.shock = Add<ParticleSystem>("Shock", t.transform, x, y);
        t.blast = Engine.Prefab("Blast");
        t.blast.AddComponent<RigBlast>();
        t.blast.AddComponent<Collider2D>().radius = 1f;
        return t;
    }

    static T Trigger<T>(string name, Tower t, float radius) where T : Component, new()
    {
        T c = Add<T>(name, t.transform, t.transform.position.x, t.transform.position.y);
        c.gameObject.AddComponent<Collider2D>().radius = radius;
        return c;
    }

    /// <summary>Prints what the screen shows.</summary>
    public static void Show()
    {
        Console.WriteLine("scene " + Engine.scene + (buttons.Count > 0 ? ", buttons: " + string.Join(" ", buttons.Keys) : ""));
        foreach (Canvas c in Engine.objects.Select(o => o.GetComponent<Canvas>()).Where(c => c != null && c.enabled))
        {
            Print(c.transform, "  ");
        }
        GameObject film = Engine.objects.FirstOrDefault(o => o.GetComponent<VideoPlayer>() != null);
        if (film != null)
        {
            VideoPlayer v = film.GetComponent<VideoPlayer>();
            AudioSource s = v.GetTargetAudioSource(0);
            Console.WriteLine($"  video playing {v.isPlaying}, audio track 0 {(v.IsAudioTrackEnabled(0) ? "on" : "off")} of {v.controlledAudioTrackCount}"
                + (s == null ? ", no AudioSource" : $", through {s.gameObject.name}'s AudioSource at volume {s.volume}"));
        }
        if (Engine.scene == "Game")
        {
            Console.WriteLine($"  state {gm.game}, wave {gm.wave}, timer {gm.timer}, cash {gm.cash}, towers {gm.towers}, "
                + $"enemies {GameObject.FindGameObjectsWithTag("Enemy").Length}, camera {gm.main.transform.position}");
            for (int i = 0; i < gm.nodes.Count; i++)
            {
                Node n = gm.nodes[i];
                Console.WriteLine($"  node {i} {n.gameObject.name}: energy {n.energy:0.##}/{n.energyMax}, health {n.health}, ruin {n.ruin}, "
                    + (n is Tower t ? $"power {t.power} (colour {t.tower.color}, barrier alpha {t.barrier.color.a:0.###})" : "power -") + ", links " + string.Join(" ", n.nodes ?? new int[0]) + ", "
                    + $"pBank {n.pBank} reson {n.reson} efCon {n.efCon} fOWir {n.fOWir} emGen {n.emGen} rigRe {n.rigRe}");
            }
        }
    }

    /// <summary>One line per group: its texts, and its images with their sprites and digits.</summary>
    static void Print(Transform group, string indent)
    {
        List<string> shown = new List<string>();
        List<Transform> inner = new List<Transform>();
        for (int i = 0; i < group.childCount; i++)
        {
            Transform c = group.GetChild(i);
            Text text = c.GetComponent<Text>();
            Image image = c.GetComponent<Image>();
            if (text != null)
            {
                shown.Add(c.gameObject.name + ": " + text.text);
            }
            else if (image != null)
            {
                Transform power = c.Find("Power");
                shown.Add(c.gameObject.name + ": " + (image.enabled ? image.sprite?.name ?? "shown" : "hidden")
                    + (power == null ? "" : " " + string.Concat(Enumerable.Range(0, 3).Select(d => Digit(power.GetChild(d))))));
            }
            else if (c.childCount > 0)
            {
                inner.Add(c);
            }
        }
        Console.WriteLine(indent + group.gameObject.name + (shown.Count > 0 ? ": " + string.Join(" | ", shown) : ""));
        foreach (Transform c in inner)
        {
            Print(c, indent + "  ");
        }
    }

    static string Digit(Transform digit)
    {
        int d = Array.IndexOf(digits, digit.GetComponent<Image>().sprite?.name);
        return d < 0 ? "?" : d.ToString();
    }
}

public static class Program
{
    /// <summary>
    /// A line of words is one frame: each word a key held down (named as KeyCode names it) or a
    /// button of the scene clicked. A whole number N runs N frames with no key; an empty line, one.
    /// </summary>
    public static void Main()
    {
        Scenes.Register();
        Engine.Load("Menu");
        Scenes.Show();
        string line;
        while (Engine.running && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 1 && uint.TryParse(words[0], out uint frames))
            {
                for (uint i = 0; i < frames; i++)
                {
                    Engine.Frame();
                }
            }
            else
            {
                string unknown = words.FirstOrDefault(w => !Scenes.buttons.ContainsKey(w) && !Enum.GetNames<KeyCode>().Contains(w));
                if (unknown != null)
                {
                    Console.WriteLine("unknown key or button: " + unknown + "; the line is not run");
                    continue;
                }
                foreach (string w in words.Where(Scenes.buttons.ContainsKey).ToList())
                {
                    Scenes.buttons[w]();
                }
                Engine.Frame(words.Where(w => !Scenes.buttons.ContainsKey(w)).Select(Enum.Parse<KeyCode>).ToArray());
            }
            Scenes.Show();
        }
        if (!Engine.running)
        {
            Console.WriteLine("The game has quit.");
        }
    }
}
