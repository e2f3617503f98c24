using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Xml;
using UnityEngine;
using Xunit;

public class MatchEndTests
{
    /// <summary>
    /// A peasant below deadDeeps dies, goes to a free point away from the king, is stunned with
    /// stars and no king collision for 4 s, hidden 1.2 s, and alive after respawnTimeMax.
    /// </summary>
    [Fact]
    public void FallingPeasantDiesAndComesBackOnAFreeSpawnPoint()
    {
        Play.Match(0, 100, "magenta", "cyan");
        GameObject king = Play.Players[0], peasant = Play.Players[1];
        ComPlayerStats stats = peasant.GetComponent<ComPlayerStats>();
        Play.Place(peasant, 0, -31);
        Play.Frame();
        Assert.Equal(ComPlayerStats.PlayerState.Dead, stats.currPlayerState);
        GameObject point = Play.Stats.respawnPoints.Single(r => r.transform.position.x == peasant.transform.position.x);
        Assert.True(point.GetComponent<ComRespawn>().taken);
        Assert.True(Vector3.Distance(point.transform.position, king.transform.position) >= 20);
        Assert.Equal(18, stats.allVisuals[0].layer);
        Assert.True(Play.Get<ComGUIStats>("GameManager").markers[1].activeSelf);
        Transform stars = Child(peasant, "StunStars(Clone)");
        Assert.Equal(2.5f, stars.localPosition.y, 3);
        Assert.True(Physics.GetIgnoreLayerCollision(peasant.layer, king.layer));
        Play.Wait(1.25f);
        Assert.Equal(0, stats.allVisuals[0].layer);
        Assert.Equal(ComPlayerStats.PlayerState.Dead, stats.currPlayerState);
        Play.Wait(2f);
        Assert.Equal(ComPlayerStats.PlayerState.Alive, stats.currPlayerState);
        Assert.True(peasant.GetComponent<ComMovement>().isStunned);
        Play.Wait(0.8f);
        Assert.False(peasant.GetComponent<ComMovement>().isStunned);
        Assert.Null(Child(peasant, "StunStars(Clone)"));
        Assert.False(Physics.GetIgnoreLayerCollision(peasant.layer, king.layer));
    }

    /// <summary>
    /// A falling king turns peasant, the crown appears at the crown point and a peasant touching it becomes king.
    /// </summary>
    [Fact]
    public void FallingKingLeavesTheCrownForAPeasantToTake()
    {
        Play.Match(0, 100, "magenta", "cyan");
        GameObject king = Play.Players[0], peasant = Play.Players[1];
        Play.Place(king, 0, -31);
        Play.Frame();
        Assert.Equal(ComPlayerStats.PlayerKRState.Peasant, king.GetComponent<ComPlayerStats>().currPlayerKRState);
        Assert.Equal("KingDummy", Play.Stats.currKing.name);
        Assert.Equal(new Vector3(0, 2, 0), Play.Find("Crown(Clone)").transform.position);
        Play.Place(peasant, 0);
        Play.Wait(0.2f);
        Assert.Equal(ComPlayerStats.PlayerKRState.King, peasant.GetComponent<ComPlayerStats>().currPlayerKRState);
        Assert.Null(Play.Find("Crown(Clone)"));
    }

    /// <summary>
    /// A score above the goal freezes input, poses the players, pauses their animation, hides the race track,
    /// shows "go to menu" after 3.5 s, and button 0 then loads MainMenue.
    /// </summary>
    [Fact]
    public void ScoreAboveGoalEndsTheMatchAndButtonZeroGoesToMenu()
    {
        Play.Match(0, 1, "magenta", "cyan");
        GameObject king = Play.Players[0], peasant = Play.Players[1];
        Play.Wait(1f);
        Assert.Equal(-6, king.transform.position.x);
        Assert.False(Play.Get<ComGUIStats>("GameManager").raceTrack.activeSelf);
        Animation animation = king.GetComponentInChildren<Animation>();
        animation.Play();
        Play.Hold("P2_Horizontal", 1, 0.5f);
        Assert.True(animation.isPlaying);
        Assert.Equal(-2, peasant.transform.position.x);
        Play.Tap("JoystickButton0");
        GameObject goToMenue = Play.Game.SystemManager.GetSystem<SysGamePlayChase>().goToMenue;
        Play.Wait(2.8f);
        Assert.False(goToMenue.activeSelf);
        Play.Wait(0.2f);
        Assert.True(goToMenue.activeSelf);
        Assert.Equal("Level1", Application.loadedLevelName);
        Play.Tap("JoystickButton0");
        Assert.Equal("MainMenue", Application.loadedLevelName);
    }

    /// <summary>
    /// The match end puts the players on the result spots in order of score, scaled 4.0, 3.2, 2.4, 1.6.
    /// </summary>
    [Fact]
    public void MatchEndRanksPlayersByScoreOntoTheResultSpots()
    {
        Play.Match(2, 10, "magenta", "cyan", "yellow", "white");
        GameObject[] players = Play.Players.ToArray();
        float[] scores = { 3, 7, 10, 5 };
        for (int i = 0; i < 4; i++)
        {
            players[i].GetComponent<ComPlayerStats>().currKRScore = scores[i];
        }
        Play.Frame();
        int[] ranked = { 2, 1, 3, 0 };
        for (int rank = 0; rank < 4; rank++)
        {
            Transform player = players[ranked[rank]].transform;
            Assert.Equal(Play.Find("ResultPosition" + rank).transform.position.x, player.position.x);
            Assert.Equal(4.0f - 0.8f * rank, player.localScale.x, 4);
        }
    }

    /// <summary>
    /// The king's score moves along the race track with its text and crown; L shows the king's marker for 5 s;
    /// the crown marker follows the king.
    /// </summary>
    [Fact]
    public void ScoreDisplayFollowsTheKingAndLRevealsMarkers()
    {
        Play.Match(0, 20, "magenta", "cyan");
        ComGUIStats gui = Play.Get<ComGUIStats>("GameManager");
        Assert.True(gui.markers[0].activeSelf);
        Play.Wait(0.2f);
        Assert.Equal(Play.Players[0].GetComponent<ComPlayerStats>().currKRScore * 0.9f - 10, gui.scores[0].transform.position.x, 3);
        Play.Wait(4.8f);
        float score = Play.Players[0].GetComponent<ComPlayerStats>().currKRScore;
        Assert.Equal("5", gui.scoresTxt[0].text);
        Assert.Equal(score * 0.9f - 10, gui.scores[0].transform.position.x, 3);
        Assert.True(gui.scoreCrowns[0].activeSelf);
        Assert.False(gui.scoreCrowns[1].activeSelf);
        Assert.False(gui.markers[0].activeSelf);
        Play.Tap("L");
        Assert.True(gui.markers[0].activeSelf);
        Assert.False(gui.markers[1].activeSelf);
        Play.Wait(5f);
        Assert.False(gui.markers[0].activeSelf);
        Transform crownMarker = Play.Game.SystemManager.GetSystem<SysGUI>().crownMarker.transform;
        float left = crownMarker.position.x;
        Play.Place(Play.Players[0], 15);
        Play.Frame();
        Assert.True(crownMarker.position.x > left);
    }

    /// <summary>
    /// A white peasant takes the colour refill, emptying its spawner, which deploys a new one after respawnTime.
    /// </summary>
    [Fact]
    public void TakenColourRefillComesBackAfterRespawnTime()
    {
        Play.Match(0, 100, "magenta", "white");
        Transform spawner = Play.Find("RefillSpawner").transform;
        Play.Place(Play.Players[1], -15);
        Play.Wait(0.2f);
        Assert.Equal(ComColorContainer.Color.cyan, Play.Players[1].GetComponent<ComColorContainer>().currActiveColor);
        Assert.Equal(0, spawner.childCount);
        Play.Wait(4.7f);
        Assert.Equal(0, spawner.childCount);
        Play.Wait(0.2f);
        Assert.Equal("ColorRefill(Clone)", spawner.GetChild(0).name);
    }

    /// <summary>
    /// Level1 turns randomColorOverTime on, so five of the six platforms get a random primary colour every 10 s.
    /// </summary>
    [Fact]
    public void RandomRecolourPaintsFivePlatformsEveryTenSeconds()
    {
        Play.LoadMatch(0, 100, "magenta");
        Play.Frame();
        List<DataColorChange> batches = new List<DataColorChange>();
        Play.Game.EventManager.RegisterListener(CEventType.ObjectsChangeColor, e => batches.Add((DataColorChange)e.EventData));
        Play.Wait(13.9f);
        batches.Clear();
        Play.Wait(0.2f);
        DataColorChange batch = batches.Single();
        Assert.Equal(5, batch.idObjects.Distinct().Count());
        Assert.All(batch.colObjects, colours => Assert.True(colours.tag == "Colorable" && colours.currActiveColor <= ComColorContainer.Color.yellow));
        Play.Wait(10f);
        Assert.Equal(2, batches.Count);
    }

    /// <summary>
    /// With every point taken a dying player still respawns on one; a point unlocks after
    /// respawnLockTime unless its ground is yellow then, and after one more lock time once it is no longer yellow.
    /// </summary>
    [Fact]
    public async Task RespawnWithEveryPointTakenAndUnlockAfterTheGroundWasYellow()
    {
        Play.Match(0, 100, "magenta", "cyan");
        ComRespawn[] points = Play.Stats.respawnPoints.Select(r => r.GetComponent<ComRespawn>()).ToArray();
        ComRespawn free = points.Single(p => p.transform.position.x == -12), onYellow = points.Single(p => p.transform.position.x == -7);
        foreach (ComRespawn point in points)
        {
            point.taken = true;
        }
        Play.Frame();
        onYellow.linkedColorContainer.currActiveColor = ComColorContainer.Color.yellow;
        Play.Place(Play.Players[1], 0, -31);
        Task frame = Task.Run(Play.Frame);
        Assert.Same(frame, await Task.WhenAny(frame, Task.Delay(5000)));
        Assert.Contains(points, p => p.transform.position.x == Play.Players[1].transform.position.x);
        Play.Wait(3.1f);
        Assert.False(free.taken);
        Assert.True(onYellow.taken);
        onYellow.linkedColorContainer.currActiveColor = ComColorContainer.Color.magenta;
        Play.Wait(2.8f);
        Assert.True(onYellow.taken);
        Play.Wait(0.3f);
        Assert.False(onYellow.taken);
    }

    /// <summary>
    /// Jumping off a cyan platform with a cyan buff dips the platform and back, and leaves cyan particles.
    /// </summary>
    [Fact]
    public void JumpFromCyanDipsThePlatformAndLeavesParticles()
    {
        Play.Match(0, 100, "magenta", "cyan");
        Transform visual = Child(Play.Find("CyanPlatform"), "Visual");
        Play.Place(Play.Players[1], 9);
        Play.Wait(0.5f);
        Play.Tap("P2_Jump");
        Assert.True(visual.localPosition.y < -0.1f);
        Assert.NotNull(Play.Find("CyanJumpParticles(Clone)"));
        Play.Wait(0.3f);
        Assert.Equal(0, visual.localPosition.y);
    }

    /// <summary>
    /// The respawn effect sent as ObjectSuicide is destroyed after its ComSuicide.lifeTime (1.2 s).
    /// </summary>
    [Fact]
    public void SpawnEffectIsDestroyedAfterItsLifeTime()
    {
        Play.Match(0, 100, "magenta", "cyan");
        Play.Place(Play.Players[1], 0, -31);
        Play.Frame();
        Assert.NotNull(Play.Find("SpawnParticles(Clone)"));
        Play.Wait(1.15f);
        Assert.NotNull(Play.Find("SpawnParticles(Clone)"));
        Play.Wait(0.1f);
        Assert.Null(Play.Find("SpawnParticles(Clone)"));
    }

    /// <summary>
    /// A running player's animation plays at ComPlayerAnim.runAnimSpeed and stops when the player stands.
    /// </summary>
    [Fact]
    public void RunningPlaysTheRunAnimationAtItsSpeed()
    {
        Play.Match(0, 100, "magenta", "cyan");
        GameObject player = Play.Players[1];
        Animation animation = player.GetComponentInChildren<Animation>();
        Input.SetAxis("P2_Horizontal", 1);
        Play.Tap("P2_Jump");
        player.GetComponent<ComPlayerAnim>().runAnimSpeed = 2;
        Play.Frame();
        Assert.True(animation.isPlaying);
        Assert.Equal(2, animation["run"].speed);
        Play.Hold("P2_Horizontal", 0, 1f);
        Assert.False(animation.isPlaying);
    }

    /// <summary>
    /// Nothing at the start fills playerCams; a camera put there follows its player,
    /// leading in the running direction while it runs.
    /// </summary>
    [Fact]
    public void PlayerCameraFollowsItsPlayerLeadingWhileRunning()
    {
        Play.LoadMatch(0, 100, "magenta", "cyan");
        Play.Frame();
        GameObject camera = new GameObject("PlayerCam2");
        camera.AddComponent<ComCamera>();
        Play.Stats.playerCams[1] = camera;
        Play.Place(Play.Players[1], 18);
        Play.Wait(7f);
        Assert.Equal(Play.Players[1].transform.position.x, camera.transform.position.x, 0);
        Play.Hold("P2_Horizontal", -1, 2f);
        Assert.True(camera.transform.position.x < Play.Players[1].transform.position.x - 0.5f);
    }

    /// <summary>
    /// PlayerAttemptColorChange makes SysAim hit the nearest Level object, so a magenta peasant paints the white
    /// platform it stands on; with no Level object in reach nothing is hit and nothing fails.
    /// </summary>
    [Fact]
    public void AimSearchHitsTheNearestLevelObject()
    {
        Play.Match(0, 100, "magenta", "magenta");
        GameObject peasant = Play.Players[1];
        Play.Place(peasant, -12, 20);
        Play.Frame();
        Assert.Empty(Play.Errors(() =>
        {
            Play.Game.EventManager.QueueEvent(CEventType.PlayerAttemptColorChange, new DataAim { player = peasant });
            Play.Frame();
        }));
        Play.Place(peasant, -12);
        Play.Frame();
        Play.Game.EventManager.QueueEvent(CEventType.PlayerAttemptColorChange, new DataAim { player = peasant });
        Play.Frame();
        Assert.Equal(ComColorContainer.Color.magenta, Play.Get<ComColorContainer>("WhitePlatform").currActiveColor);
        Assert.Equal(ComColorContainer.Color.white, peasant.GetComponent<ComColorContainer>().currActiveColor);
    }

    /// <summary>
    /// With LogOn, LogSystem writes every event and the three log events to the console.
    /// </summary>
    [Fact]
    public void LogSystemWritesEveryEventAndTheLogEvents()
    {
        Play.Start("MainMenue");
        Play.Get<LogSystem>("Systems").LogOn = true;
        string[] lines = Play.Output(() =>
        {
            Play.Frame();
            Play.Game.EventManager.QueueEvent(CEventType.LogMessage, "note");
            Play.Game.EventManager.QueueEvent(CEventType.LogWarning, "careful");
            Play.Game.EventManager.QueueEvent(CEventType.LogError, "broken");
            Play.Frame();
        });
        Assert.Contains("ManualStart - Event data: ", lines);
        Assert.Contains("LogWarning - Event data: careful", lines);
        Assert.Contains("note", lines);
        Assert.Contains("Warning: careful", lines);
        Assert.Contains("Error: broken", lines);
    }

    /// <summary>
    /// P captures the players' positions to the replay XML in Assets/Replays every interval, J stops after the
    /// step under way, O replays the steps onto the players and ends after the last step; O again starts over, once.
    /// </summary>
    [Fact]
    public void CaptureWritesStepsAndReplayPutsThePlayerBack()
    {
        Play.Match(0, 100, "magenta");
        GameObject player = Play.Players[0];
        float start = player.transform.position.x;
        Play.Tap("P");
        Play.Wait(0.6f);
        Play.Place(player, 10);
        Play.Wait(0.5f);
        Play.Tap("J");
        Play.Wait(1f);
        XmlDocument replay = new XmlDocument();
        replay.LoadXml(File.ReadAllText(Replays().Single()));
        XmlNodeList steps = replay.GetElementsByTagName("Step");
        Assert.Equal(3, steps.Count);
        Assert.Equal(start, float.Parse(steps[0]["playerBody"]["PosX"].InnerText));
        Assert.Equal(10, float.Parse(steps[1]["playerBody"]["PosX"].InnerText));
        Play.Place(player, -5);
        Play.Tap("O");
        Play.Wait(0.5f);
        Assert.Equal(start, player.transform.position.x);
        Play.Wait(0.5f);
        Assert.Equal(10, player.transform.position.x);
        Play.Wait(1f);
        Play.Place(player, -5);
        Play.Wait(0.5f);
        Assert.Equal(-5, player.transform.position.x);
        Play.Tap("O");
        Play.Wait(0.25f);
        Play.Tap("O");
        Play.Wait(0.55f);
        Assert.Equal(start, player.transform.position.x);
    }

    /// <summary>
    /// The cloud drifts left at 5 units a second, the water scrolls its texture, and SysButtonManager and
    /// SysImportLevelFile start updating at ManualStart.
    /// </summary>
    [Fact]
    public void DecorationMovesAndIdleSystemsStartAtManualStart()
    {
        Play.LoadMatch(0, 100, "magenta");
        Play.Frame();
        Assert.False(Flag<SysButtonManager>("procInitDone"));
        Assert.False(Flag<SysImportLevelFile>("initProcDone"));
        Play.Wait(4.1f);
        Assert.True(Flag<SysButtonManager>("procInitDone"));
        Assert.True(Flag<SysImportLevelFile>("initProcDone"));
        Assert.Equal(-5 * Time.time, Play.Find("Cloud").transform.position.x, 3);
        Assert.Equal(0.02f * Time.time, Play.Find("Water").renderer.material.GetTextureOffset("_MainTex").x, 4);
    }

    private static bool Flag<T>(string field) where T : GameSystem
    {
        return (bool)typeof(T).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Play.Game.SystemManager.GetSystem<T>());
    }

    private static Transform Child(GameObject parent, string name)
    {
        return parent.GetComponentsInChildren<Transform>().FirstOrDefault(child => child.name == name);
    }

    private static string[] Replays()
    {
        return Directory.GetFiles(Path.Combine(Play.DataPath, "Replays"), "*.xml");
    }
}
