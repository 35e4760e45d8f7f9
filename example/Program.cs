// The example: does Unity's part for the game's scripts. It registers the menu and Forest scenes,
// built in code as the scene files would hold them (art is blank placeholders, names only), runs
// their frames and takes the player's typed commands, printing the screen after each.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using evlero.Minimap;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using UnityStandardAssets.Water;
using Object = UnityEngine.Object;

public static class Game
{
    /// <summary>
    /// Seconds of game time per frame before Time.timeScale scales it. "wait 1" runs 1 / 0.1 = 10
    /// frames, and the Walker at speed 5 covers 0.5 units a frame.
    /// </summary>
    public const float Step = 0.1f;
    /// <summary>
    /// Screen checks an object's Animation in this order and shows the first name that IsPlaying
    /// reports; the builders below name the animals' clips from this same set.
    /// </summary>
    static readonly string[] Clips = { "Idle", "Walk", "Run", "Attack", "Death" };

    public static void Main()
    {
        Start();
        // The first screen shows the menu before any command is read; the loop ends when
        // Application.Quit sets Host.Quitted or when input runs out and ReadLine returns null.
        Console.WriteLine(Screen());
        string line;
        while (!Host.Quitted && (line = Console.ReadLine()) != null) Console.WriteLine(Run(line));
    }

    public static void Start()
    {
        // Both scenes must be registered before Load, which looks the name up in the scene table
        // and would throw for a name that is not there.
        Host.RegisterScene("Menu", BuildMenu);
        Host.RegisterScene("Forest", BuildForest);
        Host.Load("Menu");
        // Load runs Awake and OnEnable but not Start, so this first frame does whatever the menu's
        // scripts set up in Start before the first command.
        Frame();
    }

    // One frame; a scene loaded at its end gets the frame in which its objects start.
    static void Frame()
    {
        // Only one extra frame runs. If that second frame also requests a load, the new scene is
        // loaded, but its Start methods wait for the next command's frame.
        if (Host.Frame(Step)) Host.Frame(Step);
    }

    // click NAME, key KEYCODE, walk X Z, hit NAME, wait SECONDS.
    public static string Run(string command)
    {
        // Extra spaces yield no empty words. An empty line gives no words, so FirstOrDefault is
        // null and falls to the default case.
        string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (words.FirstOrDefault())
            {
                case "click":
                    // Shown finds active objects only, so a button under a hidden panel cannot be
                    // clicked. The listeners run at once, and the frame after lets what they
                    // request, such as a scene load, take effect.
                    Shown<Button>(words[1]).onClick.Invoke();
                    Frame();
                    break;
                case "key":
                    // Enum.Parse throws ArgumentException for a name KeyCode lacks. A pressed key
                    // is down only during the next frame, so Frame must follow Press directly for
                    // GetKeyDown to see it.
                    Host.Press(Enum.Parse<KeyCode>(words[1]));
                    Frame();
                    break;
                case "walk":
                    Walker walker = Shown<Walker>("Player");
                    // y is 0, the player's own height, so the walk stays level and only x and z
                    // are given.
                    walker.target = new Vector3(Number(words[1]), 0, Number(words[2]));
                    // The loop is capped at 600 frames, 60 seconds at timeScale 1. Example: "walk
                    // 0 0" from the start at (0, 0, -30) takes 30 / 0.5 = 60 frames. With
                    // timeScale 0 the player never moves, so all 600 frames run.
                    for (int i = 0; i < 600 && Vector3.Distance(walker.transform.position, walker.target) > 0; i++) Frame();
                    break;
                case "hit":
                    // SendMessage throws ArgumentException when no component of the object has
                    // SetDamage, and that message becomes the answer.
                    Shown<Transform>(words[1]).SendMessage("SetDamage");
                    Frame();
                    break;
                case "wait":
                    // Seconds are rounded to whole frames. "wait 2.5" runs 25 frames; a value
                    // under half a step, or a negative one, runs none.
                    for (int i = (int)Math.Round(Number(words[1]) / Step); i > 0; i--) Frame();
                    break;
                default:
                    return "unknown command: " + command;
            }
        }
        catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
        {
            // Only these three exception types are answered with their message. A missing word
            // gives IndexOutOfRangeException, a bad number gives FormatException, and a missing
            // object or key gives ArgumentException. Any other exception leaves Run and ends the
            // program.
            return e.Message;
        }
        return Screen();
    }

    /// <summary>
    /// The invariant culture makes "2.5" parse the same under any system locale, including one that
    /// uses a decimal comma.
    /// </summary>
    static float Number(string word) { return float.Parse(word, CultureInfo.InvariantCulture); }

    /// <summary>
    /// Takes the first active object with that name. An object that exists but has no T is reported
    /// the same as no object at all.
    /// </summary>
    static T Shown<T>(string name) where T : Component
    {
        T component = GameObject.Find(name)?.GetComponent<T>();
        if (component == null) throw new ArgumentException("no " + typeof(T).Name + " shown named " + name);
        return component;
    }

    static string Screen()
    {
        if (Host.Quitted) return "the game has quit";
        StringBuilder screen = new StringBuilder("scene " + Host.Scene + " | shown: ");
        // Lists panels and buttons in creation order. Host.Objects skips inactive objects, so
        // hidden panels and the buttons under them drop out.
        screen.AppendJoin(", ", Host.Objects.Where(o => o.name.EndsWith("Panel") || o.GetComponent<Button>() != null).Select(o => o.name));
        screen.AppendLine(" | cursor " + (Cursor.visible ? "shown" : "hidden") + " | timeScale " + Time.timeScale);
        GameManager manager = Object.FindObjectOfType<GameManager>();
        // Only the Forest scene has a GameManager, so the menu screen has no status line.
        if (manager)
        {
            // The health bar is read through its Slider value, and a count Text never written
            // prints as empty.
            screen.AppendLine($"life {manager.Life} (bar {manager.HealthBar.GetComponent<Slider>().value}) | rabbits {manager.RabbitCount.text}, foxes {manager.FoxCount.text}, bears {manager.BearCount.text}");
        }
        // Objects with sound are the player, the animals and PlayClipAtPoint's temporary objects.
        // The ragdoll template is named BearRagdoll, so only a clone made from it matches the name
        // here.
        foreach (GameObject o in Host.Objects.Where(o => o.GetComponent<AudioSource>() != null || o.name == "BearRagdoll(Clone)"))
        {
            Animation animation = o.GetComponent<Animation>();
            AudioSource audio = o.GetComponent<AudioSource>();
            // IsPlaying is passed as the predicate, so the first playing name in Clips order wins;
            // an object with no Animation shows "-".
            string clip = animation ? Clips.FirstOrDefault(animation.IsPlaying) : null;
            // A source whose clip has finished counts as silent, even though its clip is still
            // set.
            string sound = audio && audio.isPlaying ? audio.clip.name : null;
            screen.AppendLine($"{o.name} [{o.tag}] at {o.transform.position}: clip {clip ?? "-"}, sound {sound ?? "-"}");
        }
        // The inactive prefab is skipped, and so are icons that MinimapSystem deactivates for dead
        // objects.
        foreach (MinimapIcon icon in Host.Objects.Select(o => o.GetComponent<MinimapIcon>()).Where(i => i != null))
        {
            Image image = icon.GetComponent<Image>();
            // The position holds the target's world x and z as local x and y, as MinimapSystem
            // places it.
            screen.AppendLine($"minimap: {icon.target.name} as {image.sprite.name} {image.color} at {icon.rectTransform.localPosition}");
        }
        WaterBase water = Object.FindObjectOfType<WaterBase>();
        if (water)
        {
            PlanarReflection reflection = water.GetComponent<PlanarReflection>();
            // The material vector is cast to Vector3 so only x, y and z print, and a vector never
            // set reads as zero. The ?. operators print any unset tile or renderer as empty.
            screen.AppendLine($"water: displacement {(Shader.IsKeywordEnabled("WATER_VERTEX_DISPLACEMENT_ON") ? "on" : "off")}, light {(Vector3)water.sharedMaterial.GetVector("_WorldLightDir")}, "
                + $"{water.renderedTile?.name} rendered by {water.renderedBy?.name}, reflected by {reflection.renderedBy?.name}");
        }
        return screen.ToString();
    }

    static void BuildMenu()
    {
        GameObject button = new GameObject("ButtonPlay");
        // The menu is one object carrying both the Button and the PlayNow script, which is handed
        // that Button.
        button.AddComponent<PlayNow>().ButtonPlay = button.AddComponent<Button>();
    }

    // The Forest scene; speeds are set as an inspector would, slower than the fields' defaults.
    static void BuildForest()
    {
        // The ground's top is at -1.0 (centre -1.5, height 1). The player's controller is 2 high
        // at y 0, so its downward ray of 2 / 2 + 0.1 = 1.1 reaches the ground and the player
        // counts as grounded.
        Make("Ground", 0, -1.5f, 0, "Dirt").AddComponent<Collider>().size = new Vector3(200, 1, 200);
        GameObject pond = Make("Pond", 20, -1.4f, -20, "Water");
        // The pond's top, at -0.9, is above the ground's. Over x 15 to 25 and z -25 to -15 the ray
        // therefore meets the pond first, at 0.9, and reports its collider, tagged Water.
        pond.AddComponent<Collider>().size = new Vector3(10, 1, 10);
        GameObject light = Make("Light", 0, 10, 0);
        // The light points down and along +x and +z; SpecularLighting reads it through
        // specularLight.
        light.transform.rotation = Quaternion.LookRotation(new Vector3(1, -1, 1), Vector3.up);
        pond.AddComponent<WaterBase>().sharedMaterial = new Material { name = "Water" };
        pond.AddComponent<PlanarReflection>();
        pond.AddComponent<GerstnerDisplace>();
        pond.AddComponent<SpecularLighting>().specularLight = light.transform;
        GameObject tile = new GameObject("WaterTile");
        // The tile keeps local (0, 0, 0), so it sits at the pond's position, and as a child it
        // leaves when the pond is destroyed.
        tile.transform.parent = pond.transform;
        tile.AddComponent<WaterTile>();

        GameObject player = Make("Player", 0, 0, -30, "FPS");
        player.AddComponent<CharacterController>().size = new Vector3(1, 2, 1);
        player.AddComponent<AudioSource>();
        Footsteps footsteps = player.AddComponent<Footsteps>();
        footsteps.soundGrass = Sound("Grass", 0.4f);
        footsteps.soundWater = Sound("Splash", 0.4f);
        // The target starts at the player's own position, so the player stays still until a walk
        // command sets another.
        player.AddComponent<Walker>().target = player.transform.position;
        GameObject camera = new GameObject("Camera");
        // As a child with local (0, 0, 0), the camera moves with the player.
        camera.transform.parent = player.transform;
        camera.AddComponent<Camera>();

        GameManager manager = new GameObject("GameManager").AddComponent<GameManager>();
        manager.StartGamePanel = new GameObject("StartGamePanel");
        manager.PlayButton = PanelButton("Play", manager.StartGamePanel);
        manager.ExitButton = PanelButton("Exit", manager.StartGamePanel);
        manager.GameOverPanel = new GameObject("GameOverPanel");
        manager.RetryButton = PanelButton("Retry", manager.GameOverPanel);
        // The game-over panel starts hidden, and its Retry button with it; the win panel is hidden
        // the same way.
        manager.GameOverPanel.SetActive(false);
        manager.WinPanel = new GameObject("WinPanel");
        manager.WinPanel.SetActive(false);
        manager.HealthBar = new GameObject("HealthBar");
        manager.HealthBar.AddComponent<Slider>();
        manager.RabbitCount = new GameObject("RabbitCount").AddComponent<Text>();
        manager.FoxCount = new GameObject("FoxCount").AddComponent<Text>();
        manager.BearCount = new GameObject("BearCount").AddComponent<Text>();

        GameObject icon = new GameObject("Icon");
        icon.AddComponent<RectTransform>();
        icon.AddComponent<Image>().sprite = new Sprite { name = "Dot" };
        icon.AddComponent<MinimapIcon>();
        icon.SetActive(false);
        new GameObject("Minimap").AddComponent<MinimapSystem>().iconPrefab = icon;

        // All the animal scripts share these three waypoints, a triangle at (-15, -15), (15, -15)
        // and (0, 20) in x and z.
        Transform[] wayPoints = { Make("WayPoint0", -15, 0, -15).transform, Make("WayPoint1", 15, 0, -15).transform, Make("WayPoint2", 0, 0, 20).transform };
        for (int i = 1; i <= 2; i++)
        {
            // i * 10 - 15 puts Rabbit1 at x -5 and Rabbit2 at x 5, both at z 0. The rabbits pass
            // no icon name, so their MinimapObject gets a green colour but no sprite.
            RabbitController rabbit = Animal("Rabbit" + i, i * 10 - 15, 0, "Rabbit", null).AddComponent<RabbitController>();
            rabbit.GetComponent<MinimapObject>().m_config.color = new Color(0, 1, 0, 1);
            rabbit.WayPoints = wayPoints;
            rabbit.Player = player.transform;
            rabbit.NomeAnimazioneWalk = "Walk";
            rabbit.NomeAnimazioneRun = "Run";
            rabbit.NomeAnimazioneDeath = "Death";
            rabbit.BloodSound = Sound("Blood", 1);
            rabbit.VelocitaWalk = 2;
            rabbit.VelocitaRun = 6;
        }

        FoxController fox = Animal("Fox", -20, 25, "Fox", "FoxIcon").AddComponent<FoxController>();
        fox.WayPoints = wayPoints;
        fox.Player = player.transform;
        fox.NomeAnimazioneWalk = "Walk";
        fox.NomeAnimazioneRun = "Run";
        fox.NomeAnimazioneDeath = "Death";
        fox.NomeAnimazioneAttack = "Attack";
        fox.BloodSound = Sound("Blood", 1);
        fox.VelocitaWalk = 3;
        fox.VelocitaRun = 7;

        EnemyAnimal bear = Animal("Bear", 25, 25, "Enemy", "BearIcon").AddComponent<EnemyAnimal>();
        bear.WayPoints = wayPoints;
        bear.Obiettivo = player.transform;
        bear.NomeAnimazioneIdle = "Idle";
        bear.NomeAnimazioneWalk = "Walk";
        bear.NomeAnimazioneRun = "Run";
        bear.NomeAnimazioneAttacco = "Attack";
        bear.AttackSound = new[] { Sound("Growl", 1), Sound("Roar", 1) };
        bear.DeadSound = Sound("Dead", 1);
        bear.BloodSound = Sound("Blood", 1);
        bear.RayPoint = new GameObject("RayPoint").transform;
        bear.RagdollPoint = new GameObject("RagdollPoint").transform;
        // Assigning parent keeps the local position, so both points stay at local (0, 0, 0) and
        // sit at the bear's (25, 0, 25). RayPoint is then moved 0.4 ahead along the bear's local
        // z.
        bear.RayPoint.parent = bear.RagdollPoint.parent = bear.transform;
        bear.RayPoint.localPosition = new Vector3(0, 0, 0.4f);
        // The ragdoll template sits at y -100, below the ground, and the bear's script is handed
        // it.
        bear.Ragdoll = Make("BearRagdoll", 0, -100, 0);
        bear.GameManager = manager.gameObject;
        bear.VelocitaWalk = 2;
        bear.VelocitaRun = 6;
    }

    static GameObject Make(string name, float x, float y, float z, string tag = "Untagged")
    {
        GameObject o = new GameObject(name) { tag = tag };
        o.transform.position = new Vector3(x, y, z);
        return o;
    }

    /// <summary>
    /// Parenting the button to its panel hides it, and keeps Find from seeing it, while the panel
    /// is inactive.
    /// </summary>
    static Button PanelButton(string name, GameObject panel)
    {
        GameObject o = new GameObject(name);
        o.transform.parent = panel.transform;
        return o.AddComponent<Button>();
    }

    /// <summary>
    /// The length in seconds of game time is how long an AudioSource reports isPlaying after Play;
    /// the 0.4-second steps last 4 frames.
    /// </summary>
    static AudioClip Sound(string name, float length) { return new AudioClip { name = name, length = length }; }

    static GameObject Animal(string name, float x, float z, string tag, string icon)
    {
        GameObject animal = Make(name, x, 0, z, tag);
        animal.AddComponent<NavMeshAgent>();
        animal.AddComponent<Animation>();
        animal.AddComponent<AudioSource>();
        // An animal given no icon name keeps a null icon sprite.
        animal.AddComponent<MinimapObject>().m_config.icon = icon == null ? null : new Sprite { name = icon };
        return animal;
    }
}

// The first-person controller's part: walks the player to its target over frames.
public class Walker : MonoBehaviour
{
    public Vector3 target;
    /// <summary>
    /// 5 units a second, which is 0.5 a frame at the 0.1 step.
    /// </summary>
    public float speed = 5;

    void Update()
    {
        Vector3 way = target - transform.position;
        float step = speed * Time.deltaTime;
        // Within one step the remaining way is taken whole, so the player lands on target and the
        // walk loop's distance test reaches 0.
        GetComponent<CharacterController>().Move(way.magnitude > step ? way.normalized * step : way);
    }
}
