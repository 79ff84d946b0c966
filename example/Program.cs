// Plays the engine's part: builds the scenes, runs the typed commands and prints the screen.
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Layer of ground boxes. Level turns it into Movement's jumpableGround mask, 1 &lt;&lt; 6 =
    /// 64, and Physics2D.CircleCast tests that mask against each collider's layer bit.
    /// </summary>
    const int GroundLayer = 6;
    const int PlayerLayer = 8;
    /// <summary>
    /// Level sets these for the scene being built, and Pipes, Sound and Level1's Score read them,
    /// so in Build, Level has to run before those.
    /// </summary>
    static GameObject player, logic;

    public static void Main(string[] args)
    {
        // With no argument the program opens on MainMenu.
        Start(args.FirstOrDefault() ?? "MainMenu");
        Console.WriteLine(Status());
        // The status prints once at start and again after every line, even one that threw, because
        // the loop's increment runs after the catch. The loop ends when input runs out.
        for (string line; (line = Console.ReadLine()) != null; Console.WriteLine(Status()))
        {
            try
            {
                Run(line);
            }
            catch (Exception e)
            {
                // GetBaseException gives the innermost error, so an exception thrown inside a
                // behaviour method that Engine calls by reflection prints its own message rather
                // than the reflection wrapper's.
                Console.WriteLine("error: " + e.GetBaseException().Message);
            }
        }
    }

    public static void Start(string scene)
    {
        // The list order sets the build indexes used by SceneManager.LoadScene(int) and
        // GetActiveScene().buildIndex: Level1 is 1 and Lobby is 5.
        Engine.scenes = new List<string> { "MainMenu", "Level1", "Level2", "EndlessLevel", "Multiplayer", "Lobby" };
        // Engine calls this on every scene load, after dropping the objects that are not kept
        // across loads.
        Engine.build = Build;
        Engine.Start(scene);
    }

    // See the README.
    public static void Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A blank line runs no frame.
        if (words.Length == 0)
            return;
        if (words[0] == "click")
        {
            // Only an active object that has a Button matches. An unknown name throws
            // ArgumentException, and a bare click with no name fails on words[1]; Main prints
            // both.
            GameObject button = Engine.objects.FirstOrDefault(g => g.name == words[1] && g.activeInHierarchy && g.GetComponent<Button>() != null);
            (button ?? throw new ArgumentException("no button " + words[1])).GetComponent<Button>().onClick.Invoke();
            // One frame lets Engine's end of frame apply what the click asked for, such as a scene
            // load, before the status is read.
            Frames(1);
        }
        else if (words[0] == "hold")
            Frames(int.Parse(words[2]), Key(words[1]));
        else if (int.TryParse(words[0], out int count))
            Frames(count);
        else
            Frames(1, words.Select(Key).ToArray());
    }

    /// <summary>
    /// esc is the only alias. Other words match KeyCode names ignoring case, so "space" gives
    /// Space, and an unknown word throws.
    /// </summary>
    static KeyCode Key(string word) => word == "esc" ? KeyCode.Escape : Enum.Parse<KeyCode>(word, true);

    static void Frames(int count, params KeyCode[] keys)
    {
        // held stays the same for the whole batch, but pressed is filled only on the first frame.
        // So GetKeyDown sees a key once per command, while GetAxisRaw sees it every frame. A count
        // of 0 sets held and runs no frame.
        Input.held = new HashSet<KeyCode>(keys);
        for (int i = 0; i < count; i++)
        {
            Input.pressed = new HashSet<KeyCode>(i == 0 ? keys : new KeyCode[0]);
            Engine.Frame();
        }
    }

    public static string Status()
    {
        List<GameObject> shown = Engine.objects.Where(g => g.activeInHierarchy).ToList();
        NetworkManager net = NetworkManager.Singleton;
        // Network state shows only in scenes that have a NetworkManager. Host is checked before
        // client because a host is also a client.
        string line = Engine.scene + (net == null ? "" : net.IsHost ? " host" : net.IsClient ? " client" : " off");
        // The local player is either the tagged single-player body or the multiplayer body owned
        // by this process.
        GameObject me = shown.FirstOrDefault(g => g.CompareTag("Character") || g.GetComponent<ControllerMultiplayer>()?.IsOwner == true);
        if (me != null)
            line += $" | player {me.transform.position} v {(Vector3)me.GetComponent<Rigidbody2D>().velocity}" + (me.GetComponent<Die>()?.isAlive == false ? " dead" : " alive");
        // Newlines are stripped so help text stays on one line. Buttons print as screen/name,
        // which relies on each button having a parent; Button always gives it one.
        line += " | texts: " + string.Join(" / ", shown.Select(g => g.GetComponent<TextMeshProUGUI>()?.text.Replace("\n", "")).Where(t => t != null))
            + " | buttons:" + string.Concat(shown.Where(g => g.GetComponent<Button>() != null).Select(g => $" {g.transform.parent.gameObject.name}/{g.name}"))
            + $" | pipes {shown.Count(g => g.name == "Pipe")} bullets {shown.Count(g => g.name == "Bullet")} | since last: " + string.Join(", ", Engine.log);
        // Clearing here makes "since last" cover only the frames run since the previous status.
        Engine.log.Clear();
        return line;
    }

    static void Build(string scene)
    {
        switch (scene)
        {
            case "MainMenu":
                MainMenu menu = new GameObject("MainMenu").AddComponent<MainMenu>();
                Button("Campaign", menu.gameObject, menu.StartCampaign);
                Button("Endless", menu.gameObject, menu.StartEndless);
                Button("Multiplayer", menu.gameObject, menu.StartMultiplayer);
                break;
            case "Level1":
                Level(true, true, false);
                // A goal of 3 matches the three pipes that Pipes(3) builds next.
                Score score = Add<Score>(logic, "goal", 3, "scoreText", Text("Score", "0"));
                // Pipes reads the player's Movement, so it must come after Level.
                Pipes(3);
                GameObject ground = new GameObject("GroundMap");
                // Centre 30 and width 40 span x 10 to 50, with the top at y -4.
                Box("Ground", ground, 30, -5, 40, 2).layer = GroundLayer;
                Box("Trap", ground, 12, -3.5f, 2, 1).tag = "Trap";
                // A trigger at x 45, near the ground's right end; Ground and Trap are solid.
                Box("Finish", ground, 45, -2.5f, 2, 3, true).AddComponent<Finish>();
                Add<Ground>(new GameObject("Ground"), "score", score, "map", ground);
                break;
            case "Level2":
                Level(false, false, true);
                // Spans x -10 to 50, with its top at y -4.
                Box("Ground", null, 20, -5, 60, 2).layer = GroundLayer;
                // A solid wall from y -5 to 5 at x 20, across the walking player's path.
                Box("End", null, 20, 0, 2, 10).AddComponent<End>();
                break;
            case "EndlessLevel":
                Level(true, false, false);
                Add<SimpleScore>(logic, "scoreText", Text("Score", "0"));
                Pipes(8);
                break;
            case "Multiplayer":
                // Prefab takes the player's objects out of the scene, and NetworkManager
                // instantiates a copy when hosting or joining.
                Add<NetworkManager>(new GameObject("NetworkManager"), "playerPrefab", Engine.Prefab(NetworkPlayer));
                GameObject ui = new GameObject("NetworkManagerUI");
                Add<NetworkManagerUI>(ui, "hostBtn", Button("Host", ui), "joinBtn", Button("Join", ui));
                break;
            case "Lobby":
                // It has no parent, so this is the world point (20, 0).
                GameObject spawner = Child("GameplayManager", null, 20, 0);
                spawner.AddComponent<NetworkObject>();
                // NetworkPipe returns the pipe's root, which carries the NetworkObject, rather
                // than its Middle.
                Add<GameplayManager>(spawner, "prefab", Engine.Prefab(NetworkPipe));
                BackButton back = new GameObject("BackButton").AddComponent<BackButton>();
                Button("Back", back.gameObject, back.BackToMenu);
                Disconnect exit = new GameObject("Disconnect").AddComponent<Disconnect>();
                Button("Exit", exit.gameObject, exit.ExitButton);
                break;
        }
    }

    static void Level(bool flying, bool canLand, bool canFly)
    {
        GameObject camera = new GameObject("Camera") { tag = "MainCamera" };
        logic = new GameObject("Logic") { tag = "Logic" };
        // Starts hidden until RestartLevel.ShowGameOver turns it on.
        GameObject gameOver = new GameObject("GameOver") { activeSelf = false };
        Button("Restart", gameOver, Add<RestartLevel>(logic, "gameOverScreen", gameOver).Restart);
        GameObject pause = new GameObject("PauseMenu") { activeSelf = false };
        Button("Menu", pause, Add<MenuController>(new GameObject("MenuController"), "menu", pause).BackToMenu);
        // The hint matches whichever controller starts enabled.
        TextMeshProUGUI help = Text("MovementText", flying ? "Spacebar - fly \n\nW - shoot" : "A/D - move \n\nSpacebar - jump");

        player = Body();
        player.tag = "Character";
        // Both controllers share this Die and this hint text, and only one is enabled: Controller
        // when flying, Movement otherwise.
        Die die = Add<Die>(player, "deathSoundEffect", Sound("death sound"));
        Add<Controller>(player, "spawnPoint", Child("SpawnPoint", player, 1, 0).transform, "bullet", Engine.Prefab(() => Bullet(false)), "movementText", help,
            "flySoundEffect", Sound("fly sound"), "shootSoundEffect", Sound("shoot sound"), "isDead", die, "canLand", canLand).enabled = flying;
        // Only colliders on GroundLayer count as ground to jump from.
        Add<Movement>(player, "jumpableGround", new LayerMask { value = 1 << GroundLayer }, "isDead", die, "canFly", canFly, "movementText", help,
            "jumpSoundEffect", Sound("jump sound")).enabled = !flying;
        Add<CameraController>(camera, "player", player);
    }

    static void Pipes(int count)
    {
        GameObject map = new GameObject("PipeMap");
        // With a count of 3, pipes sit at x 6, 12 and 18; with 8, they reach x 48.
        for (int i = 1; i <= count; i++)
            Pipe(map, 6 * i).AddComponent<PipeMiddle>();
        // MoveGrid moves the whole PipeMap and is given the player's Movement.
        Add<MoveGrid>(new GameObject("MoveGrid"), "map", map, "move", player.GetComponent<Movement>());
    }

    // Gives the pipe's Middle.
    static GameObject Pipe(GameObject map, float x)
    {
        GameObject pipe = Child("Pipe", map, x, 0);
        pipe.tag = "Pipe";
        pipe.AddComponent<Animator>();
        // Top spans y 5 to 25 and Spring spans y -25 to -5, both solid and tagged Pipe. Middle is
        // the trigger gap from -5 to 5 between them.
        Box("Top", pipe, 0, 15, 2, 20).tag = "Pipe";
        Box("Spring", pipe, 0, -15, 2, 20).tag = "Pipe";
        return Box("Middle", pipe, 0, 0, 2, 10, true);
    }

    static GameObject NetworkPipe()
    {
        // With no map, the Pipe object is a root, and it is the parent of the returned Middle.
        GameObject pipe = Pipe(null, 0).transform.parent.gameObject;
        pipe.AddComponent<NetworkObject>();
        pipe.AddComponent<MovePipeMultiplayer>();
        return pipe;
    }

    static GameObject NetworkPlayer()
    {
        GameObject body = Body();
        body.AddComponent<NetworkObject>();
        body.AddComponent<OwnerNetworkAnimator>();
        Add<ControllerMultiplayer>(body, "spawnPoint", Child("SpawnPoint", body, 1, 0).transform, "bullet", Engine.Prefab(() => Bullet(true)));
        body.AddComponent<DieMultiplayer>();
        return body;
    }

    static GameObject Body()
    {
        // Single-player and multiplayer players share this body: a Rigidbody2D, a circle collider
        // and an Animator.
        GameObject body = new GameObject("Player") { layer = PlayerLayer };
        body.AddComponent<Rigidbody2D>();
        body.AddComponent<CircleCollider2D>();
        body.AddComponent<Animator>();
        return body;
    }

    static GameObject Bullet(bool networked)
    {
        GameObject bullet = Box("Bullet", null, 0, 0, 0.2f, 0.2f, true);
        // Zero gravity keeps the bullet flying level.
        Rigidbody2D rb = Add<Rigidbody2D>(bullet, "gravityScale", 0f);
        if (networked)
        {
            bullet.AddComponent<NetworkObject>();
            Add<BulletMultiplayer>(bullet, "rb", rb);
        }
        else
            Add<Bullet>(bullet, "rb", rb);
        return bullet;
    }

    /// <summary>
    /// fields alternate name and value and are set by reflection, private fields included. A
    /// misspelt name fails inside Engine.Set.
    /// </summary>
    static T Add<T>(GameObject g, params object[] fields) where T : Component, new() => Engine.Set(g.AddComponent<T>(), fields);

    static GameObject Box(string name, GameObject parent, float x, float y, float width, float height, bool trigger = false)
    {
        GameObject box = Child(name, parent, x, y);
        // Box colliders are plain Collider2D, sized width by height and centred on the child.
        Add<Collider2D>(box, "size", new Vector2(width, height), "isTrigger", trigger);
        return box;
    }

    static GameObject Child(string name, GameObject parent, float x, float y)
    {
        GameObject child = new GameObject(name, parent?.transform);
        // x and y are relative to the parent, or world coordinates when there is none.
        child.transform.localPosition = new Vector3(x, y, 0);
        return child;
    }

    static Button Button(string name, GameObject screen, Action click = null)
    {
        Button button = new GameObject(name, screen.transform).AddComponent<Button>();
        button.onClick.AddListener(click);
        return button;
    }

    static TextMeshProUGUI Text(string name, string text) => Add<TextMeshProUGUI>(new GameObject(name), "text", text);

    /// <summary>
    /// The sound is a child of the current player, so Level must set player first. Its object name
    /// is what AudioSource.Play logs.
    /// </summary>
    static AudioSource Sound(string name) => new GameObject(name, player.transform).AddComponent<AudioSource>();
}
