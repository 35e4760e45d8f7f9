using System.Linq;
using System.Threading.Tasks;
using evlero.Minimap;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using UnityStandardAssets.Water;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the scenes as the example builds them, through its typed commands and frames.
// The player stands at (0, 0, -30); the animals start 30 or more away from it.
public class GameTests
{
    static void Forest(bool play = true)
    {
        // Seeding UnityEngine.Random before the scenes start makes the random choices in a run
        // repeat from one run to the next.
        Random.InitState(7);
        Game.Start();
        Game.Run("click ButtonPlay");
        // With play false the start panel stays up, and time scale stays 0, as the pause test
        // checks.
        if (play) Game.Run("click Play");
    }

    /// <summary>
    /// GameObject.Find gives null for a name that matches no object, so calling GetComponent on the
    /// result then throws a NullReferenceException.
    /// </summary>
    static T Get<T>(string name) { return GameObject.Find(name).GetComponent<T>(); }
    static bool Shows(string name) { return GameObject.Find(name) != null; }
    static bool Playing(string name, string clip) { return Get<Animation>(name).IsPlaying(clip); }
    /// <summary>
    /// The GameManager is looked up again on each read, so after a scene reload this returns the
    /// new manager.
    /// </summary>
    static GameManager Manager { get { return Object.FindObjectOfType<GameManager>(); } }

    static MinimapIcon Icon(string animal)
    {
        // Returns null when no icon targets the animal, and the minimap test relies on this to see
        // that an icon was removed.
        return Host.Objects.Select(o => o.GetComponent<MinimapIcon>()).FirstOrDefault(i => i != null && i.target.name == animal);
    }

    static void Place(string name, float x, float z)
    {
        // Y is always 0, so every distance in the tests is measured on the ground plane, for
        // example from the player at (0, 0, -30).
        GameObject.Find(name).transform.position = new Vector3(x, 0, z);
    }

    [Fact]
    public void MenuButtonLoadsForest()
    {
        Game.Start();
        Assert.Equal("Menu", Host.Scene);
        Game.Run("click ButtonPlay");
        Assert.Equal("Forest", Host.Scene);
    }

    [Fact]
    public void ForestOpensPausedBehindStartPanelUntilPlay()
    {
        Forest(play: false);
        Assert.True(Shows("StartGamePanel"));
        Assert.Equal(0, Time.timeScale);
        Assert.True(Cursor.visible);
        Assert.Equal(100, Get<Slider>("HealthBar").value);
        Game.Run("click Play");
        Assert.False(Shows("StartGamePanel"));
        Assert.False(Cursor.visible);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void EscapeAndRetryReloadForestOnlyOutsideThePanels()
    {
        Forest(play: false);
        // Unity's bool conversion of an Object turns false once the object is destroyed. The kept
        // reference therefore shows whether the scene was reloaded.
        GameObject first = GameObject.Find("GameManager");
        Game.Run("key Escape");
        Assert.True(first);

        Game.Run("click Play");
        Game.Run("hit Fox");
        Game.Run("key Escape");
        // After play starts, Escape reloads the forest: the old manager is gone, the start panel
        // is back, and the Fox tag is "Fox" again instead of "Dead".
        Assert.False(first);
        Assert.True(Shows("StartGamePanel"));
        Assert.Equal("Fox", GameObject.Find("Fox").tag);

        Game.Run("click Play");
        // Once life reaches 0 the game is beaten. Escape then leaves the scene alone, and only
        // Retry reloads it with Life back at 100.
        Manager.Life = 0;
        Game.Run("wait 0.1");
        GameObject beaten = GameObject.Find("GameManager");
        Game.Run("key Escape");
        Assert.True(beaten);
        Game.Run("click Retry");
        Assert.False(beaten);
        Assert.Equal(100, Manager.Life);
    }

    [Fact]
    public void ExitButtonQuits()
    {
        Forest(play: false);
        Game.Run("click Exit");
        Assert.True(Host.Quitted);
    }

    [Fact]
    public void CountsShowTheTaggedAnimals()
    {
        Forest();
        Game.Run("hit Rabbit1");
        Assert.Equal("1", Get<Text>("RabbitCount").text);
        Assert.Equal("1", Get<Text>("FoxCount").text);
        Assert.Equal("1", Get<Text>("BearCount").text);
    }

    [Fact]
    public void BearRayHurtsThePlayerOnlyWhenItMeetsHim()
    {
        Forest();
        EnemyAnimal bear = Get<EnemyAnimal>("Bear");
        bear.DistanzaAttacco = 8;
        // At attack range 8 the bear stands 6 from the player, so it plays Attack, yet life stays
        // 100. At 1.5 away, life drops by 10 to 14 within 1.1 s.
        Place("Bear", 0, -36);
        Game.Run("wait 0.1");
        Assert.True(Playing("Bear", "Attack"));
        Assert.Equal(100, Manager.Life);

        Place("Bear", 0, -31.5f);
        Game.Run("wait 1.1");
        Assert.InRange(Manager.Life, 86, 90);
        Assert.Equal(Manager.Life, Get<Slider>("HealthBar").value);

        // Starting from 5 life, the next bear hit takes life to zero or below, which shows the
        // game over panel.
        Manager.Life = 5;
        Game.Run("wait 1.5");
        Assert.True(Shows("GameOverPanel"));
    }

    [Fact]
    public void NoRabbitLosesAndNoBearNorFoxWins()
    {
        Forest();
        Game.Run("hit Rabbit1");
        Game.Run("hit Rabbit2");
        Assert.True(Shows("GameOverPanel"));

        Forest();
        Game.Run("hit Fox");
        Assert.False(Shows("WinPanel"));
        // A first hit takes the bear's health from 5 to 4, so five hits kill it. Because the fox
        // is already dead, the win panel then shows.
        for (int i = 0; i < 5; i++) Game.Run("hit Bear");
        Game.Run("wait 0.1");
        Assert.True(Shows("WinPanel"));
        Assert.False(Shows("GameOverPanel"));
    }

    [Fact]
    public void BearWalksRunsAtThePlayerAndAttacksOncePerClip()
    {
        Forest();
        Assert.True(Playing("Bear", "Walk"));
        Place("Bear", 0, -38);
        Game.Run("wait 0.1");
        Assert.True(Playing("Bear", "Run"));
        // The vectors are compared as strings, so they only have to match to the printed
        // precision.
        Assert.Equal(new Vector3(0, 0, -30).ToString(), Get<NavMeshAgent>("Bear").destination.ToString());

        Place("Bear", 0, -31.5f);
        Game.Run("wait 0.1");
        int life = Manager.Life;
        Assert.True(Playing("Bear", "Attack"));
        Assert.Equal(0, Get<NavMeshAgent>("Bear").speed);
        Assert.True(Get<AudioSource>("Bear").isPlaying);
        // No damage has landed 0.9 s into the attack, and some has landed by 1.2 s, which fits one
        // hit per Attack clip.
        Game.Run("wait 0.8");
        Assert.Equal(life, Manager.Life);
        Game.Run("wait 0.3");
        Assert.InRange(life - Manager.Life, 10, 14);

        Place("Bear", 0, 80);
        Game.Run("hit Bear");
        Assert.True(Playing("Bear", "Run"));
    }

    [Fact]
    public void BearHitBleedsAndLeavesItsRagdollAtZeroHealth()
    {
        Forest();
        EnemyAnimal bear = Get<EnemyAnimal>("Bear");
        Game.Run("hit Bear");
        Assert.Equal(4, bear.Health);
        Assert.Equal("Blood", Get<AudioSource>("Bear").clip.name);
        for (int i = 0; i < 3; i++) Game.Run("hit Bear");
        Vector3 point = bear.RagdollPoint.position;
        Game.Run("hit Bear");
        Assert.False(bear);
        // The position is read before the fifth hit because the bear is destroyed by that hit.
        Assert.Equal(point.ToString(), GameObject.Find("BearRagdoll(Clone)").transform.position.ToString());
        // "One shot audio" is the name Unity gives the temporary object that
        // AudioSource.PlayClipAtPoint creates.
        AudioSource dead = Get<AudioSource>("One shot audio");
        Assert.True(dead.isPlaying);
        Assert.Equal("Dead", dead.clip.name);
    }

    [Fact]
    public void FoxRunsFromThePlayerChasesAtDistanzaKillAndKillsBelowIt()
    {
        Forest();
        Place("Fox", 0, -25);
        Game.Run("wait 0.1");
        Assert.True(Playing("Fox", "Run"));

        RabbitController rabbit = Get<RabbitController>("Rabbit1");
        // With both rabbit speeds set to 0 the rabbit stays 3.5 from the fox. Within one 0.1 s
        // frame the fox switches to Attack, and one frame later the rabbit is tagged Dead.
        rabbit.VelocitaWalk = rabbit.VelocitaRun = 0;
        Place("Fox", 50, 50);
        Place("Rabbit1", 53.5f, 50);
        Game.Run("wait 0.1");
        Assert.True(Playing("Fox", "Attack"));
        Assert.Equal("Rabbit", rabbit.tag);
        Game.Run("wait 0.1");
        Assert.Equal("Dead", rabbit.tag);
        Game.Run("wait 0.1");
        Assert.True(Playing("Fox", "Walk"));
    }

    [Fact]
    public void FoxHitDiesAndIsMarkedDeadOnTheMinimap()
    {
        Forest();
        Game.Run("hit Fox");
        Assert.True(Playing("Fox", "Death"));
        // Death is set to play once, so the fox stays on its last pose instead of looping the
        // clip.
        Assert.Equal(WrapMode.Once, Get<Animation>("Fox")["Death"].wrapMode);
        Assert.Equal("Dead", GameObject.Find("Fox").tag);
        Assert.True(Get<MinimapObject>("Fox").Dead);
        Assert.Equal(0, Get<NavMeshAgent>("Fox").speed);
    }

    [Fact]
    public void RabbitRunsFromThePlayerAndFoxAndDiesWhenHit()
    {
        Forest();
        Assert.True(Playing("Rabbit1", "Walk"));
        Place("Rabbit1", 5, -30);
        Game.Run("wait 0.1");
        Assert.True(Playing("Rabbit1", "Run"));
        // (-15, 25) is about 57 from the player.
        Place("Rabbit1", -15, 25);
        Game.Run("wait 0.1");
        Assert.True(Playing("Rabbit1", "Run"));

        Place("Rabbit1", 60, 60);
        Game.Run("hit Rabbit1");
        Assert.True(Playing("Rabbit1", "Death"));
        Assert.Equal("Dead", GameObject.Find("Rabbit1").tag);
        string at = GameObject.Find("Rabbit1").transform.position.ToString();
        Game.Run("wait 1");
        // Comparing the printed position after one second shows that a dead rabbit no longer
        // moves.
        Assert.Equal(at, GameObject.Find("Rabbit1").transform.position.ToString());
    }

    [Fact]
    public void FootstepsFollowTheGroundOnlyWhileWalkingFast()
    {
        Forest();
        AudioSource steps = Get<AudioSource>("Player");
        Game.Run("walk 0 -20");
        Assert.Equal("Grass", steps.clip.name);
        Game.Run("walk 20 -20");
        Assert.Equal("Splash", steps.clip.name);
        // After a second without walking the footsteps stop. With the walker slowed to 2, walking
        // plays no steps at all.
        Game.Run("wait 1");
        Assert.False(steps.isPlaying);
        Get<Walker>("Player").speed = 2;
        Game.Run("walk 20 -10");
        Assert.False(steps.isPlaying);
    }

    [Fact]
    public void WaterSwitchesKeywordsLightsAndHandsEachRenderOn()
    {
        Forest();
        Assert.True(Shader.IsKeywordEnabled("WATER_VERTEX_DISPLACEMENT_ON"));
        // Turning GerstnerDisplace off switches the shader keyword from ON to OFF.
        Get<GerstnerDisplace>("Pond").enabled = false;
        Assert.True(Shader.IsKeywordEnabled("WATER_VERTEX_DISPLACEMENT_OFF"));
        Assert.False(Shader.IsKeywordEnabled("WATER_VERTEX_DISPLACEMENT_ON"));

        WaterBase water = Get<WaterBase>("Pond");
        Assert.Equal(GameObject.Find("Light").transform.forward.ToString(), ((Vector3)water.sharedMaterial.GetVector("_WorldLightDir")).ToString());
        Assert.Equal("WaterTile", water.renderedTile.name);
        Assert.Equal("Camera", water.renderedBy.name);
        Assert.Equal("Camera", Get<PlanarReflection>("Pond").renderedBy.name);

        GameObject lone = new GameObject("LoneTile");
        lone.AddComponent<WaterBase>();
        lone.AddComponent<WaterTile>();
        // One frame is enough for a tile added at run time to report its render to the WaterBase
        // on its own object.
        Game.Run("wait 0.1");
        Assert.Equal("LoneTile", lone.GetComponent<WaterBase>().renderedTile.name);
    }

    [Fact]
    public void MinimapShowsAnIconPerAnimalUntilDeadOrDisabled()
    {
        Forest();
        Image fox = Icon("Fox").GetComponent<Image>();
        Assert.Equal("FoxIcon", fox.sprite.name);
        Assert.Equal(Color.red, fox.color);
        Image rabbit = Icon("Rabbit1").GetComponent<Image>();
        Assert.Equal("Dot", rabbit.sprite.name);
        Assert.Equal(new Color(0, 1, 0, 1), rabbit.color);

        Place("Rabbit1", 60, 70);
        Game.Run("hit Rabbit1");
        // The dead rabbit's icon stays. Its world x and z of 60 and 70 appear as the icon's local
        // x and y.
        Assert.Equal(new Vector3(60, 70, 0).ToString(), Icon("Rabbit1").rectTransform.localPosition.ToString());
        Game.Run("hit Fox");
        Assert.Null(Icon("Fox"));
        Get<MinimapObject>("Bear").enabled = false;
        Game.Run("wait 0.1");
        Assert.Null(Icon("Bear"));
        // Two icons remain, and Rabbit1's is one of them.
        Assert.Equal(2, Host.Objects.Count(o => o.GetComponent<MinimapIcon>() != null));
    }

    [Fact]
    public void AnAnimalReachesItsLastWaypoint()
    {
        Forest();
        EnemyAnimal bear = Get<EnemyAnimal>("Bear");
        // At speed 20 the loop allows up to 300 frames of 0.1 s, which is 30 s of game time. A
        // waypoint counts as reached once the bear is within DistanzaWP of it.
        bear.VelocitaWalk = 20;
        bool reached = false;
        for (int i = 0; i < 300 && !reached; i++)
        {
            Game.Run("wait 0.1");
            reached = Vector3.Distance(bear.transform.position, bear.WayPoints[2].position) < bear.DistanzaWP;
        }
        Assert.True(reached);
    }

    // Puts the animal on the first of its count waypoints, 5 apart.
    static Transform[] Stand(string name, float x, float z, int count)
    {
        Place(name, x, z);
        // For example, a count of 2 at (0, -25) gives waypoints at (0, 0, -25) and (5, 0, -25).
        return Enumerable.Range(0, count).Select(i => { Transform w = new GameObject("WayPoint").transform; w.position = new Vector3(x + 5 * i, 0, z); return w; }).ToArray();
    }

    /// <summary>
    /// The frame runs on a worker task. If it hasn't ended within 5000 ms the test fails instead of
    /// hanging.
    /// </summary>
    static void FrameEnds() { Assert.True(Task.Run(() => Game.Run("wait 0.1")).Wait(5000), "the frame never ended"); }

    // Near the player the rabbit and the fox run, away from all the three walk; each picks another
    // waypoint where there is one.
    [Fact]
    public void AnimalsOnTheFirstOfOneOrTwoWaypointsGoOn()
    {
        foreach (int count in new[] { 1, 2 })
        {
            Forest();
            RabbitController rabbit = Get<RabbitController>("Rabbit1");
            FoxController fox = Get<FoxController>("Fox");
            EnemyAnimal bear = Get<EnemyAnimal>("Bear");
            // The rabbit starts 5 from the player and the fox about 5.8, so both are near enough
            // to run.
            rabbit.WayPoints = Stand("Rabbit1", 0, -25, count);
            fox.WayPoints = Stand("Fox", 3, -25, count);
            rabbit.NextWP = fox.NextWP = 0;
            FrameEnds();
            // NextWP ending at count - 1 means it stays 0 with one waypoint and moves to 1 with
            // two.
            Assert.Equal(new[] { count - 1, count - 1 }, new[] { rabbit.NextWP, fox.NextWP });

            // These spots are more than 80 from the player, so all three animals are far away and
            // walk.
            rabbit.WayPoints = Stand("Rabbit1", 60, 60, count);
            fox.WayPoints = Stand("Fox", 60, 30, count);
            bear.WayPoints = Stand("Bear", -60, 60, count);
            rabbit.NextWP = fox.NextWP = bear.NextWP = 0;
            FrameEnds();
            Assert.Equal(new[] { count - 1, count - 1, count - 1 }, new[] { rabbit.NextWP, fox.NextWP, bear.NextWP });
        }
    }
}
