/*
 * Drives the example through Program.Start and Program.Run, using the same typed commands as the
 * console, and then checks Engine's objects, log and scene. The helpers look objects up by name in
 * Engine.objects, inactive ones included, and take the first match. The tests share static state
 * (Engine, NetworkManager.Singleton and Program's player), so parallel runs are turned off and
 * each test starts by loading a scene. Engine.log is cleared by Engine.Start but not by later
 * scene loads, and Status is never called here, so Logged counts entries since the last Play.
 */
using System.Linq;
using TMPro;
using Unity.Netcode;
using Unity.Netcode.Components;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays one of the example's scenes with typed commands.
public class GameTests
{
    static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.name == name);
    static GameObject Player => Find("Player");
    static Vector2 Velocity => Player.GetComponent<Rigidbody2D>().velocity;
    static int Count(string name) => Engine.objects.Count(g => g.name == name);
    /// <summary>
    /// Counts exact matches only, such as "Pipe OpenPipe" from an Animator or "death sound" from an
    /// AudioSource.
    /// </summary>
    static int Logged(string entry) => Engine.log.Count(e => e == entry);
    static string Text(string name) => Find(name).GetComponent<TextMeshProUGUI>().text;
    /// <summary>
    /// Only single-player bodies carry Die, so this throws in multiplayer scenes.
    /// </summary>
    static bool Alive => Player.GetComponent<Die>().isAlive;

    static void Play(string scene, params string[] lines)
    {
        Program.Start(scene);
        Run(lines);
    }

    static void Run(params string[] lines)
    {
        foreach (string line in lines)
            Program.Run(line);
    }

    // Flaps whenever the player sinks below the gaps' middle.
    static void Fly(int frames)
    {
        // Each step is one frame: "space" flaps for that frame, and "1" runs a frame with no key.
        for (int i = 0; i < frames; i++)
            Run(Player.transform.position.y < -1 ? "space" : "1");
    }

    [Theory]
    [InlineData("Campaign", "Level1")]
    [InlineData("Endless", "EndlessLevel")]
    [InlineData("Multiplayer", "Multiplayer")]
    public void MainMenuButtonsLoadTheirScenes(string button, string scene)
    {
        // Click runs one frame, and the scene load the button asks for happens at that frame's
        // end.
        Play("MainMenu", "click " + button);
        Assert.Equal(scene, Engine.scene);
    }

    [Fact]
    public void FlyingFlapsShootsAndLandsOnlyWhereCanLandIsSet()
    {
        Play("Level1", "space");
        Assert.Equal(10f, Velocity.y);
        // S plus 150 frames in Level1, where canLand is true, switches to Movement and the walking
        // hint. In EndlessLevel, where canLand is false, the same input leaves Controller on.
        Run("w", "s", "150");
        Assert.Equal(1, Count("Bullet"));
        Assert.Equal(2, Logged("fly sound") + Logged("shoot sound"));
        Assert.True(Player.GetComponent<Movement>().enabled);
        Assert.StartsWith("A/D - move", Text("MovementText"));
        Play("EndlessLevel", "s", "200");
        Assert.True(Player.GetComponent<Controller>().enabled);
    }

    [Fact]
    public void BulletFliesThroughMiddlesAndOpensThePipeWhoseSpringItHits()
    {
        // Two shots 55 frames apart. One pipe is expected to log its OpenPipe trigger, and a
        // single bullet should remain, past x 20.
        Play("Level1", "w", "54", "w", "5");
        Assert.Equal(1, Logged("Pipe OpenPipe"));
        Assert.True(Find("Bullet").transform.position.x > 20);
        Assert.Equal(1, Count("Bullet"));
    }

    [Fact]
    public void WalkingMovesJumpsFromTheGroundOnlyAndTakesOff()
    {
        // The 50 idle frames let the player fall onto the Level2 ground before walking.
        Play("Level2", "50", "hold a 5");
        Assert.Equal(-10f, Velocity.x);
        Assert.Equal(-1f, Player.transform.localScale.x);
        Assert.Same(Player.transform, Find("Camera").transform.parent);
        Run("hold d 5");
        Assert.Equal(1f, Player.transform.localScale.x);
        Run("space");
        Assert.Equal(25f, Velocity.y);
        // The second Space comes ten frames into the first jump, while still airborne, so only one
        // jump sound is expected. S and 150 frames then switch to flying, because Level2 passes
        // canFly.
        Run("10", "space", "s", "150");
        Assert.Equal(1, Logged("jump sound"));
        Assert.True(Player.GetComponent<Controller>().enabled);
        Assert.StartsWith("Spacebar - fly", Text("MovementText"));
    }

    [Fact]
    public void HittingAPipeKillsAndRestartReloadsTheLevel()
    {
        // The player is expected to be dead before the later keys arrive, so no fly, shoot or
        // ShowFoots entry may be logged.
        Play("Level1", "100", "space", "w", "s", "200");
        Assert.False(Alive);
        Assert.Equal(-1f, Player.transform.localScale.y);
        Assert.Equal(1, Logged("death sound"));
        Assert.Equal(0, Logged("fly sound") + Logged("shoot sound") + Logged("Player ShowFoots"));
        // Restart reloads Level1 by name, which rebuilds a fresh living player.
        Run("click Restart");
        Assert.True(Alive);
    }

    [Fact]
    public void TrapsAndLeavingTheHeightBandKill()
    {
        Play("Level1");
        Player.transform.position = Find("Trap").transform.position;
        Run("1");
        Assert.False(Alive);
        Play("Level2");
        // y 36 is far above anything in Level2, and one frame is enough to kill.
        Player.transform.position = new Vector3(0, 36, 0);
        Run("1");
        Assert.False(Alive);
    }

    [Fact]
    public void FlyingThroughAMiddleScoresAndBulletsDoNot()
    {
        // A bullet crossing a Middle must leave the score at 0.
        Play("Level1", "w", "20");
        Assert.Equal("0", Text("Score"));
        // 400 frames of steering take the player through all three gaps, reaching Level1's goal of
        // 3.
        Fly(400);
        Assert.Equal("3", Text("Score"));
        Assert.True(Find("Logic").GetComponent<Score>().hitGoal);
        Play("EndlessLevel");
        Fly(100);
        Assert.Equal("1", Text("Score"));
    }

    [Fact]
    public void GroundScrollsInOnceTheGoalIsHitAndStopsAtMinus30()
    {
        Play("Level1", "50");
        Find("Logic").GetComponent<Score>().AddScore(3);
        Run("10");
        // -0.6 after 10 frames of 0.02 s is 0.6 / 0.2 = 3 units per second.
        Assert.Equal(-0.6f, Find("GroundMap").transform.position.x, 3);
        Run("1000");
        // The range allows one frame's overshoot, 0.06, past -30.
        Assert.InRange(Find("GroundMap").transform.position.x, -30.1f, -30f);
    }

    [Fact]
    public void MoveGridScrollsAndHidesThePipesUntilWalking()
    {
        Play("Level1", "10");
        Assert.Equal(-0.6f, Find("PipeMap").transform.position.x, 3);
        Assert.True(Find("MoveGrid").GetComponent<MoveGrid>().isSpawnerOn);
        // After landing, the pipe map is expected to stop, so ten more frames leave x unchanged.
        Run("s", "150");
        float x = Find("PipeMap").transform.position.x;
        Run("10");
        Assert.Equal(x, Find("PipeMap").transform.position.x);
        // 850 frames is 17 s of endless play, after which PipeMap is expected to be deactivated.
        Play("EndlessLevel", "850");
        Assert.False(Find("PipeMap").activeSelf);
    }

    [Fact]
    public void FinishAndEndLoadTheNextScene()
    {
        Play("Level1");
        Player.transform.position = Find("Finish").transform.position;
        // The scene changes on the 50th frame and not the 49th; at 0.02 s a frame, that is one
        // second.
        Run("49");
        Assert.Equal("Level1", Engine.scene);
        Run("1");
        Assert.Equal("Level2", Engine.scene);
        // Holding D walks the player into the End wall at x 20.
        Run("30", "hold d 150");
        Assert.Equal("EndlessLevel", Engine.scene);
    }

    [Fact]
    public void EscapeTogglesThePauseMenuWhoseMenuButtonGoesBack()
    {
        Play("Level1", "esc");
        Assert.True(Find("PauseMenu").activeSelf);
        Run("esc");
        Assert.False(Find("PauseMenu").activeSelf);
        Run("esc", "click Menu");
        Assert.Equal("MainMenu", Engine.scene);
    }

    [Fact]
    public void HostLoadsTheLobbyWithAnOwnerAnimatedPlayerAndJoinPlacesTheClient()
    {
        // Host loads the Lobby with the player at x 0, and its animator reports owner authority.
        Play("MainMenu", "click Multiplayer", "click Host");
        Assert.True(NetworkManager.Singleton.IsHost);
        Assert.Equal("Lobby", Engine.scene);
        Assert.Equal(0f, Player.transform.position.x);
        Assert.False(Player.GetComponent<NetworkAnimator>().IsServerAuthoritative());
        // Joining spawns a player owned by client 1, placed at x -7.
        Play("MainMenu", "click Multiplayer", "click Join");
        Assert.False(NetworkManager.Singleton.IsHost);
        Assert.Equal(-7f, Player.transform.position.x);
    }

    [Fact]
    public void OnlyTheOwnersKeysFlapAndShoot()
    {
        Play("Multiplayer", "click Host", "space", "w");
        Assert.True(Velocity.y > 9.7f);
        Assert.Same(Player.GetComponent<ControllerMultiplayer>(), Find("Bullet").GetComponent<BulletMultiplayer>().parent);
        // The host's LocalClientId is 0, so giving the body owner 1 makes IsOwner false and keys
        // must be ignored.
        Player.GetComponent<NetworkObject>().OwnerClientId = 1;
        Run("space w");
        Assert.True(Velocity.y < 9.7f);
        Assert.Equal(1, Count("Bullet"));
    }

    [Fact]
    public void BulletOpensThePipeItHitsAndIsTheOneDespawnedButAGonePipeStaysShut()
    {
        Play("Multiplayer", "click Host");
        // Zero gravity holds the player at a set height while 205 frames pass, enough for the
        // first pipe to appear.
        Player.GetComponent<Rigidbody2D>().gravityScale = 0;
        Run("205");
        GameObject pipe = Find("Pipe");
        float gap = pipe.transform.position.y;
        Player.transform.position = new Vector3(0, gap, 0);
        Run("w", "5");
        Player.transform.position = new Vector3(0, gap - 10, 0);
        // The first shot goes through the gap, and the second, 10 lower, hits the Spring and opens
        // the pipe.
        Run("w", "60");
        Assert.Equal(1, Logged("Pipe OpenPipe"));
        Assert.Equal(gap, Find("Bullet").transform.position.y, 0.1f);
        // Despawned without being destroyed, the pipe stays in the scene but must not open again.
        pipe.GetComponent<NetworkObject>().Despawn(false);
        Run("w", "60");
        Assert.Equal(1, Logged("Pipe OpenPipe"));
        Assert.Equal(1, Count("Bullet"));
        // A bullet that hits two pipes at once asks twice to be despawned.
        Engine.Set(Find("GameplayManager").GetComponent<GameplayManager>(), "timer", 4f);
        Run("1");
        // The newest pipe is moved onto the first, so one bullet touches both.
        Engine.objects.Last(g => g.name == "Pipe").transform.position = pipe.transform.position;
        Run("w", "60");
        Assert.Equal(2, Logged("Pipe OpenPipe"));
        Assert.Equal(1, Count("Bullet"));
    }

    [Fact]
    public void GameplayManagerSpawnsAPipeEveryFourSecondsThatMovesLeftAndGoes()
    {
        // 195 frames is 3.9 s with no pipe; ten more pass 4 s and one pipe appears.
        Play("Multiplayer", "click Host", "195");
        Assert.Equal(0, Count("Pipe"));
        Run("10");
        GameObject pipe = Find("Pipe");
        Assert.InRange(pipe.transform.position.y, -10f, 10f);
        // Precision 0 compares values rounded to whole numbers, so anything that rounds to 20
        // passes.
        Assert.Equal(19.8f, pipe.transform.position.x, 0);
        Run("200");
        Assert.Equal(2, Count("Pipe"));
        // Near 0 after 4 more seconds means about 20 units at 5 per second, and a second pipe has
        // spawned.
        Assert.Equal(-0.2f, pipe.transform.position.x, 0);
        Run("360");
        Assert.DoesNotContain(pipe, Engine.objects);
    }

    [Fact]
    public void PlayerPushedPastTheDeadZoneComesBackAt25()
    {
        Play("Multiplayer", "click Host");
        // -27 is past the dead zone, and one frame brings the player back.
        Player.transform.position = new Vector3(-27, 0, 0);
        Run("1");
        Assert.Equal(25f, Player.transform.position.x);
    }

    [Theory]
    [InlineData("Back")]
    [InlineData("Exit")]
    public void LeavingTheLobbyEndsTheSessionAndHostingWorksAgain(string button)
    {
        Play("Multiplayer", "click Host", "click " + button);
        Assert.Equal("MainMenu", Engine.scene);
        Assert.Null(Player);
        Run("click Multiplayer", "click Host");
        // NetworkManager survives scene loads, so hosting again must not leave a second one.
        Assert.Single(Engine.objects, g => g.GetComponent<NetworkManager>() != null);
    }
}
