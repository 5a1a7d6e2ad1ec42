using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

// The engine's frame loop is static: one scene at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>One test a job of shared/jobs.md, on the scenes as the example builds them.</summary>
public class JobTests
{
    static GameManager gm => Scenes.gm;

    static Tower T(int i) => (Tower)gm.nodes[i];

    static void Load(string scene)
    {
        Scenes.Register();
        Engine.Load(scene);
    }

    static void Run(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            Engine.Frame();
        }
    }

    static void RunUntil(Func<bool> done)
    {
        for (int i = 0; !done(); i++)
        {
            Assert.True(i < 5000, "not reached in 5000 frames");
            Engine.Frame();
        }
    }

    /// <summary>The game scene through its 300 frames of intro, at the first frame of play.</summary>
    static void Play()
    {
        Load("Game");
        Run(300);
    }

    /// <summary>Runs until an enemy is on its way: appeared, and started with its health.</summary>
    static Enemy LiveEnemy()
    {
        RunUntil(() => Enemies().Any(e => e.health > 0));
        return Enemies().First(e => e.health > 0);
    }

    /// <summary>Every node at 0 energy, so no barrier stops an enemy.</summary>
    static void EmptyAll()
    {
        foreach (Node n in gm.nodes)
        {
            n.energy = 0;
        }
    }

    static Enemy[] Enemies() => GameObject.FindGameObjectsWithTag("Enemy").Select(o => o.GetComponent<Enemy>()).ToArray();

    static string Label(Canvas c, string name) => c.transform.Find(name).GetComponent<Text>().text;

    [Fact]
    public void PlayLeadsToTheFilmAndSkipToTheGame()
    {
        Load("Menu");
        Scenes.buttons["Play"]();
        Engine.Frame();
        Assert.Equal("Cutscene", Engine.scene);
        Scenes.buttons["Skip"]();
        Engine.Frame();
        Assert.Equal("Game", Engine.scene);
    }

    [Fact]
    public void QuitEndsTheGame()
    {
        Load("Menu");
        Scenes.buttons["Quit"]();
        Assert.False(Engine.running);
    }

    [Fact]
    public void FilmPlaysTrackZeroThroughItsAudioSource()
    {
        Load("Cutscene");
        Engine.Frame();
        GameObject film = Engine.objects.Single(o => o.GetComponent<VideoPlayer>() != null);
        VideoPlayer video = film.GetComponent<VideoPlayer>();
        Assert.True(video.isPlaying);
        Assert.True(video.IsAudioTrackEnabled(0));
        Assert.Same(film.GetComponent<AudioSource>(), video.GetTargetAudioSource(0));
        Assert.Equal(1f, film.GetComponent<AudioSource>().volume);
    }

    [Fact]
    public void WaveRunsFromIntroThroughPlayToItsEnd()
    {
        Load("Game");
        Run(1);
        Assert.True(gm.startUI.enabled);
        Assert.Equal("Survive for 30 seconds!", Label(gm.startUI, "Wave1"));
        Assert.Equal(3000f, gm.nodes[0].energy);
        Run(299);
        Assert.Equal(GameManager.State.Playing, gm.game);
        Assert.Equal(1800, gm.timer);

        Run(1);
        Enemy e = Assert.Single(Enemies());
        Node start = e.target;
        Assert.Contains(gm.spawns, s => s.start == start && s.position.Equals(e.transform.position));
        EmptyAll();
        // It walks to its tower, then on to that tower's last live neighbor, round the ring.
        RunUntil(() => e.target != start);
        Assert.Same(start.neighbors[1].GetComponent<Node>(), e.target);
        Assert.True(Vector3.Distance(start.pos, e.transform.position) <= 1f);
        Assert.Equal(2, Enemies().Length);

        RunUntil(() => gm.game == GameManager.State.Wave_Clear);
        Assert.Equal(0, gm.timer);
        Assert.True(gm.tidebreaker.GetComponent<ParticleSystem>().isPlaying);
        Run(6);
        Assert.Empty(Enemies());
        Assert.Equal("Wave 1 Complete!", Label(gm.clearUI, "Wave1"));
    }

    [Fact]
    public void KeypadPairsOpenAndCloseLinksThatEnergyFlowsAlong()
    {
        Play();
        Engine.Frame(KeyCode.Keypad5);
        Engine.Frame(KeyCode.Keypad8);
        Assert.Equal(-1, gm.nodes[0].nodes[1]);
        Assert.Equal(1, T(1).nodes[0]);
        float core = gm.nodes[0].energy, tower = T(1).energy;
        Run(10);
        Assert.Equal(core - 10f, gm.nodes[0].energy, 3);
        Assert.Equal(tower + 5f, T(1).energy, 3);

        Engine.Frame(KeyCode.Keypad8);
        Engine.Frame(KeyCode.Keypad5);
        Engine.Frame(KeyCode.Keypad5);
        Engine.Frame(KeyCode.Keypad5);
        Assert.All(gm.nodes, n => Assert.All(n.nodes, c => Assert.Equal(0, c)));
        core = gm.nodes[0].energy;
        Run(10);
        Assert.Equal(core, gm.nodes[0].energy);
    }

    [Fact]
    public void BarrierKillsForCashWithEnoughEnergyElseSpendsItAll()
    {
        Play();
        Enemy first = LiveEnemy();
        Node tower = first.target;
        RunUntil(() => first.health <= 0);
        Assert.Equal(1000f / 6 - 100f, tower.energy, 3);
        Assert.Equal(100, gm.cash);
        Assert.Equal(2000, tower.health);

        foreach (Node n in gm.nodes)
        {
            n.energy = 40f;
        }
        Enemy second = LiveEnemy();
        RunUntil(() => second.health < 100f);
        Assert.Equal(60f, second.health);
        Assert.Equal(0f, second.target.energy);
        Assert.Equal(100, gm.cash);
        RunUntil(() => second.target.health < 2000);
        Assert.Equal(1940, second.target.health);
    }

    [Fact]
    public void EnemiesRuinTowersAndFourRuinsAreDefeat()
    {
        Play();
        EmptyAll();
        Tower first = (Tower)LiveEnemy().target;
        RunUntil(() => first.health < 2000);
        Assert.Equal(1900, first.health);
        Assert.True(first.hit);
        Assert.False(first.ruin);

        // A wave long enough for the enemies to walk the whole ring.
        gm.timer = 5000;
        for (int i = 1; i < 5; i++)
        {
            T(i).health = 150;
        }
        RunUntil(() => gm.nodes.Count(n => n.ruin) == 1);
        Assert.Equal(3, gm.towers);
        RunUntil(() => gm.game == GameManager.State.Defeat);
        Engine.Frame();
        Assert.All(gm.nodes.Skip(1), n => Assert.True(n.ruin));
        Assert.True(gm.defeatUI.enabled);
        Assert.Equal("You made it to wave 1", Label(gm.defeatUI, "Defeat3"));
    }

    [Fact]
    public void ShopSellsAboveThePriceBelowLevelFiveThenStartsTheNextWave()
    {
        Play();
        gm.timer = 1;
        RunUntil(() => gm.game == GameManager.State.Wave_Clear);
        gm.cash = 400;
        Engine.Frame(KeyCode.Q);
        Engine.Frame(KeyCode.Keypad8);
        Assert.Equal(0, T(1).pBank);
        gm.cash = 401;
        Engine.Frame(KeyCode.Q);
        Engine.Frame(KeyCode.Keypad8);
        Engine.Frame();
        Assert.Equal(1, T(1).pBank);
        Assert.Equal("Cash: 1", Label(gm.clearUI, "Money"));
        Assert.Equal("Power Bank: 1", gm.clearUI.transform.Find("1").Find("pBank").GetComponent<Text>().text);

        gm.cash = 10000;
        T(4).reson = 5;
        Engine.Frame(KeyCode.W);
        Engine.Frame(KeyCode.Keypad2);
        Engine.Frame(KeyCode.E);
        Engine.Frame(KeyCode.Z);
        Engine.Frame(KeyCode.Keypad2);
        Assert.Equal(5, T(4).reson);
        Assert.Equal(0, T(4).efCon);
        Assert.Equal(10000, gm.cash);

        Engine.Frame(KeyCode.Space);
        Run(1);
        Assert.Equal("Survive for 60 seconds!", Label(gm.startUI, "Wave1"));
        RunUntil(() => gm.game == GameManager.State.Playing);
        Assert.Equal(3600, gm.timer);
        RunUntil(() => Enemies().Length > 0);
        Assert.Equal(5f * 5f / 7f * 60f, gm.lastSpawnTime, 3);
    }

    [Fact]
    public void PowerBankSetsTheStartingEnergy()
    {
        Load("Game");
        T(2).pBank = 2;
        Run(1);
        Assert.Equal(250f, T(2).energy);
    }

    [Fact]
    public void ResonatorShockwaveGrowsAndHitsEnemiesEnteringIt()
    {
        Load("Game");
        for (int i = 1; i < 5; i++)
        {
            T(i).reson = 1;
        }
        Run(300);
        EmptyAll();
        Enemy e = LiveEnemy();
        Assert.True(T(1).shock.isPlaying);
        Assert.Equal(20f, T(1).shock.main.startSpeed);
        Assert.Equal(20f, T(1).transform.Find("Shockwave").localScale.x);
        RunUntil(() => e.health < 100f);
        Assert.Equal(80f, e.health);
        Assert.InRange(Vector3.Distance(e.transform.position, e.target.pos), 5.5f, 8.5f);
    }

    [Fact]
    public void UpgradedLinkSendsMoreAndLosesLessWithinWhatEachEndHolds()
    {
        Play();
        // Both on the receiving end: a link uses the higher level of its two ends.
        T(1).fOWir = 1;
        T(1).efCon = 5;
        Engine.Frame(KeyCode.Keypad5);
        Engine.Frame(KeyCode.Keypad8);
        float core = gm.nodes[0].energy, tower = T(1).energy;
        Run(10);
        Assert.Equal(core - 20f, gm.nodes[0].energy, 3);
        Assert.Equal(tower + 20f, T(1).energy, 3);

        gm.nodes[0].energy = 1f;
        T(1).energy = 999.5f;
        Engine.Frame();
        Assert.Equal(0f, gm.nodes[0].energy);
        Assert.Equal(1000f, T(1).energy);
    }

    [Fact]
    public void EmergencyGeneratorRefillsOnceAWave()
    {
        Load("Game");
        T(3).emGen = 1;
        Run(300);
        T(3).energy = 0;
        Engine.Frame();
        Assert.Equal(200f, T(3).energy);
        T(3).energy = 0;
        Engine.Frame();
        Assert.Equal(0f, T(3).energy);
    }

    [Fact]
    public void RiggedReactorBlastsOnceWhenItsTowerFalls()
    {
        Load("Game");
        for (int i = 1; i < 5; i++)
        {
            T(i).rigRe = 1;
        }
        Run(300);
        Enemy e = LiveEnemy();
        Run(90);
        e.target.EnemyHitTower(2000);
        Engine.Frame();
        Assert.Single(Engine.objects, o => o.GetComponent<RigBlast>() != null);
        RunUntil(() => e.health < 100f);
        Assert.Equal(50f, e.health);
        Run(40);
        Assert.DoesNotContain(Engine.objects, o => o.GetComponent<RigBlast>() != null);
    }

    [Fact]
    public void ReturnPausesAndResumes()
    {
        Play();
        Enemy e = LiveEnemy();
        Engine.Frame(KeyCode.Return);
        Vector3 at = e.transform.position;
        int timer = gm.timer;
        Run(10);
        Assert.Equal(GameManager.State.Paused, gm.game);
        Assert.True(gm.pauseUI.enabled);
        Assert.Equal(at, e.transform.position);
        Assert.Equal(timer, gm.timer);

        Engine.Frame(KeyCode.KeypadEnter);
        Run(1);
        Assert.Equal(GameManager.State.Playing, gm.game);
        Assert.Equal(timer - 1, gm.timer);
        Assert.NotEqual(at, e.transform.position);
    }

    [Fact]
    public void CameraKeysMoveToTheirViewpoints()
    {
        Play();
        foreach ((KeyCode key, Transform view) in new[] { (KeyCode.Q, gm.Q), (KeyCode.E, gm.E), (KeyCode.Z, gm.Z), (KeyCode.C, gm.C) })
        {
            Engine.Frame(key);
            Assert.Equal(view.position, gm.main.transform.position);
        }
    }

    [Fact]
    public void MinimapShowsLinksEnergyAndTowerState()
    {
        Play();
        Minimap map = Engine.objects.Select(o => o.GetComponent<Minimap>()).Single(m => m != null);
        Engine.Frame(KeyCode.Keypad5);
        Engine.Frame(KeyCode.Keypad8);
        Engine.Frame(KeyCode.Keypad8);
        Engine.Frame(KeyCode.Keypad6);
        T(2).energy = 700f;
        Engine.Frame();
        Assert.Equal(gm.timer.ToString(), map.timer.text);
        Assert.Same(map.innerOn, map.Core2UR.sprite);
        Assert.Same(map.innerOff, map.Core2UL.sprite);
        Assert.False(map.UL2UR.enabled);
        Assert.True(map.LL2LR.enabled);
        Transform digits = map.TowerLL.transform.Find("Power");
        Assert.Equal(new[] { map.zer, map.sev, map.zer }, new[] { "DigitIII", "DigitII", "DigitI" }.Select(d => digits.Find(d).GetComponent<Image>().sprite));

        T(4).EnemyHitTower(10);
        Engine.Frame();
        Assert.Same(map.hit, map.TowerLR.sprite);
        Engine.Frame();
        Assert.Same(map.norm, map.TowerLR.sprite);
        T(4).ruin = true;
        Engine.Frame();
        Assert.Same(map.dead, map.TowerLR.sprite);
    }

    [Fact]
    public void TowerLooksPoweredUnpoweredOrRuined()
    {
        Play();
        Engine.Frame();
        Assert.Equal(new Color(1f, 1f, 0f), T(1).tower.color);
        Assert.Equal(T(1).energy / 1000f / 2, T(1).barrier.color.a, 5);
        T(1).energy = 0;
        Engine.Frame();
        Assert.Equal(new Color(0.2509804f, 0.2509804f, 0.2509804f), T(1).tower.color);
        T(1).ruin = true;
        Engine.Frame();
        Assert.Equal(new Color(0f, 0f, 0f), T(1).tower.color);
    }
}
