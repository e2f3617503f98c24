using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MatchTests
{
    const ComColorContainer.Color White = ComColorContainer.Color.white;
    const ComColorContainer.Color Magenta = ComColorContainer.Color.magenta;
    const ComColorContainer.Color Cyan = ComColorContainer.Color.cyan;
    const ComColorContainer.Color Yellow = ComColorContainer.Color.yellow;
    const ComColorContainer.Color Gold = ComColorContainer.Color.gold;

    static GameObject P(int i)
    {
        return Play.Players[i];
    }

    static ComColorContainer Colours(GameObject go)
    {
        return go.GetComponent<ComColorContainer>();
    }

    static ComColorContainer Colours(string name)
    {
        return Play.Get<ComColorContainer>(name);
    }

    static ComMovement Moves(int i)
    {
        return P(i).GetComponent<ComMovement>();
    }

    static ComPlayerStats Stats(int i)
    {
        return P(i).GetComponent<ComPlayerStats>();
    }

    static void Send(CEventType type, object data = null)
    {
        Play.Game.EventManager.QueueEvent(type, data);
        Play.Frame();
    }

    /// <summary>
    /// Jumps with player 1, holding the button for the given time; answers the highest y reached.
    /// </summary>
    static float Peak(float hold)
    {
        Input.Press("P1_Jump");
        Play.Frame();
        float peak = 0;
        for (int i = 0; i < 90; i++)
        {
            if (i / 60f >= hold)
            {
                Input.Release("P1_Jump");
            }
            Play.Frame();
            peak = Mathf.Max(peak, P(0).transform.position.y);
        }
        return peak;
    }

    /// <summary>
    /// Starts a match, puts each player at its x and lets the shared cooldown run out.
    /// </summary>
    static void Setup(int king, string[] colours, params float[] xs)
    {
        Play.Match(king, 99, colours);
        for (int i = 0; i < xs.Length; i++)
        {
            Play.Place(P(i), xs[i]);
        }
        Play.Wait(0.6f);
    }

    /// <summary>The match file puts each player on a free spawn point, dressed and coloured; the start king is made 4 s later.</summary>
    [Fact]
    public void MatchSetupPlacesAndDressesEachPlayerFromTheMatchFile()
    {
        Play.LoadMatch(1, 20, "magenta", "cyan");
        Play.Frame();
        ComGameStats stats = Play.Stats;
        Assert.Equal(20, stats.winCondition);
        for (int i = 0; i < 2; i++)
        {
            Assert.Equal(LayerMask.NameToLayer("Player" + (i + 1)), P(i).layer);
            Assert.Same(P(i), stats.playerController[i]);
            Assert.Equal("P" + i, Stats(i).playerName);
            Assert.Equal(Mathf.Sqrt(4 * 40), Moves(i).baseJumpVelocity, 3);
            ComCustomisation looks = P(i).GetComponent<ComCustomisation>();
            Assert.True(looks.allHeads[i].activeSelf);
            Assert.Same(looks.allCrowns[i], Stats(i).playerCrown);
            Assert.True(stats.respawnPoints.Single(r => r.transform.position == P(i).transform.position).GetComponent<ComRespawn>().taken);
            Assert.Equal(stats.gray, Colours(P(i)).visualContainer[0].renderer.material.color);
        }
        Assert.Equal(Magenta, Colours(P(0)).currActiveColor);
        Assert.Equal(Cyan, Colours(P(1)).container[0]);
        Assert.Equal(stats.cyan, Colours("CyanPlatform").visualContainer[0].renderer.material.color);
        Assert.Equal(2, Play.Get<ComRespawnAffecting>("WhitePlatform").allRespawns.Count);
        Assert.NotNull(Colours("WhitePlatform").overloadObj);
        Assert.Equal(ComPlayerStats.PlayerKRState.Peasant, Stats(1).currPlayerKRState);
        Play.Wait(4);
        Assert.Equal(ComPlayerStats.PlayerKRState.King, Stats(1).currPlayerKRState);
        Assert.True(Stats(1).playerCrown.activeSelf);
    }

    /// <summary>The camera opens on the start king, hides the start message after 4 s, then frames every player.</summary>
    [Fact]
    public void OpeningShotCentresOnTheKingThenFramesEveryPlayer()
    {
        Play.LoadMatch(1, 20, "magenta", "cyan");
        Play.Frame();
        Transform cam = Play.Find("MainCamera").transform;
        GameObject message = Play.Find("GameStartMessage");
        Vector3 king = P(1).transform.position;
        Assert.Equal(new Vector3(king.x, king.y + 0.85f, -25), cam.position);
        Assert.Equal("20", Play.Find("GoalText").GetComponent<TextMesh>().text);
        Play.Wait(3.9f);
        Assert.True(message.activeSelf);
        Assert.True(Play.Find("GameStartMessageFocus").renderer.material.color.a < 1);
        Play.Wait(0.2f);
        Assert.False(message.activeSelf);
        Play.Place(P(0), -16);
        Play.Place(P(1), 12);
        Play.Wait(3);
        Assert.InRange(cam.position.x, -2.5f, -1.5f);
        Assert.InRange(cam.position.y, 1, 2);
        Assert.True(cam.position.z <= -75);
    }

    /// <summary>PauseMenue pauses and resumes, RestartGame reloads the level and Escape goes to scene 0.</summary>
    [Fact]
    public void PauseToggleRestartReloadsAndEscapeLeavesTheMatch()
    {
        Play.Match(1, 20, "magenta", "cyan");
        Play.Tap("PauseMenue");
        Assert.False(Play.Game.Running);
        Assert.Equal(0, Time.timeScale);
        Play.Tap("PauseMenue");
        Assert.True(Play.Game.Running);
        Game old = Play.Game;
        Play.Tap("RestartGame");
        Assert.Equal("Level1", Application.loadedLevelName);
        Assert.NotSame(old, Play.Game);
        Play.Wait(4.1f);
        Play.Tap("Escape");
        Assert.Equal("MainMenue", Application.loadedLevelName);
    }

    /// <summary>The dead zone, the keyboard axis without pads, frozen input, and after the session, paused and resumed
    /// or not, only button 0.</summary>
    [Fact]
    public void InputHonoursDeadZoneKeyboardFreezeAndSessionEnd()
    {
        Setup(1, new[] { "magenta", "cyan" }, -12, 15);
        Play.Hold("P1_Horizontal", 0.05f, 0.5f);
        Assert.Equal(-12, P(0).transform.position.x, 3);
        Send(CEventType.FreezeInput);
        Play.Hold("P1_Horizontal", 1, 0.5f);
        Assert.Equal(-12, P(0).transform.position.x, 3);
        Send(CEventType.UnfreezeInput);
        Input.PadCount = 0;
        Play.Hold("P1_Horizontal_keyboard", -1, 0.5f);
        Assert.InRange(P(0).transform.position.x, -16.3f, -15.7f);
        Send(CEventType.SessionOver);
        Play.Tap("PauseMenue");
        Play.Tap("PauseMenue");
        Play.Hold("P1_Horizontal_keyboard", 1, 0.5f);
        Assert.InRange(P(0).transform.position.x, -16.3f, -15.7f);
        Play.Tap("JoystickButton0");
        Assert.Equal("MainMenue", Application.loadedLevelName);
    }

    /// <summary>A player runs and faces the way it runs, jumps, jumps once more in the air but not a third time, and lands.</summary>
    [Fact]
    public void PlayerRunsJumpsOnceMoreInTheAirAndLands()
    {
        Setup(1, new[] { "magenta", "cyan" }, -12, 15);
        Play.Hold("P1_Horizontal", -1, 0.5f);
        Assert.InRange(P(0).transform.position.x, -16.3f, -15.7f);
        Assert.Equal(-1, Moves(0).direction);
        Play.Tap("P1_Jump");
        float first = P(0).transform.position.y;
        Assert.True(first > 1.6f);
        Play.Tap("P1_Jump");
        Play.Tap("P1_Jump");
        Assert.Equal(2, Moves(0).jumpCount);
        Play.Wait(0.1f);
        Assert.True(P(0).transform.position.y > first + 0.5f);
        for (int i = 0; i < 120 && !Moves(0).landed; i++)
        {
            Play.Frame();
        }
        Assert.NotNull(Play.Find("LandedDust(Clone)"));
        Play.Wait(1);
        Assert.Equal(1.5f, P(0).transform.position.y, 2);
        Assert.Equal(0, Moves(0).jumpCount);
    }

    /// <summary>Holding jump rises higher than tapping it, and gravity stops adding at the terminal speed.</summary>
    [Fact]
    public void HeldJumpRisesHigherAndFallingSpeedIsCapped()
    {
        Setup(1, new[] { "magenta", "cyan" }, -12, 15);
        float tapped = Peak(0);
        float held = Peak(0.4f);
        Assert.True(held > tapped + 0.05f);
        Play.Place(P(0), -12, 200);
        Play.Wait(2);
        Assert.InRange(Moves(0).oldMoveVector.y, -51, -49);
    }

    /// <summary>A white peasant's colour button takes the colour of the platform it stands on and repaints it.</summary>
    [Fact]
    public void ColourActionTakesTheColourOfThePlatformStoodOn()
    {
        Setup(1, new[] { "white", "cyan" }, -5, 15);
        Play.Tap("P1_Color");
        Assert.Equal(Magenta, Colours(P(0)).currActiveColor);
        Assert.Equal(White, Colours("MagentaPlatform").currActiveColor);
        Assert.Equal(Play.Stats.white, Colours("MagentaPlatform").visualContainer[0].renderer.material.color);
    }

    /// <summary>In the air the colour action hits the colourable object with the nearest side, beside the level's
    /// right end the white platform 2 units off rather than the yellow one 7 units off.</summary>
    [Fact]
    public void ColourActionInTheAirHitsTheObjectWithTheNearestSide()
    {
        Setup(1, new[] { "magenta", "cyan" }, -12, -5);
        Play.Find("YellowPlatform").transform.position = new Vector3(12, 2, 0);
        Play.Place(P(0), 22, 1);
        Play.Tap("P1_Color");
        Assert.Equal(Magenta, Colours("WhitePlatform2").currActiveColor);
        Assert.Equal(Yellow, Colours("YellowPlatform").currActiveColor);
    }

    /// <summary>A peasant's interact button drops its active colour to white.</summary>
    [Fact]
    public void InteractRevealsAPeasantAsWhite()
    {
        Setup(1, new[] { "cyan", "magenta" }, -12, 15);
        Play.Tap("P1_Interact");
        Assert.Equal(White, Colours(P(0)).currActiveColor);
        Assert.Equal(Cyan, Colours(P(0)).container[0]);
    }

    /// <summary>Hitting an object of one's own colour flashes its overload object, which grows only in width and depth, and
    /// stuns other players near it for 1.5 s, not the hitter.</summary>
    [Fact]
    public void OverloadStunsOtherPlayersNearTheObject()
    {
        Setup(2, new[] { "magenta", "cyan", "yellow" }, -5, -8, 15);
        Play.Tap("P1_Color");
        Assert.True(Colours("MagentaPlatform").overloadObj.activeSelf);
        Vector3 overloadScale = Colours("MagentaPlatform").overloadObj.transform.localScale;
        Assert.True(overloadScale.x > 1);
        Assert.Equal(1f, overloadScale.y);
        Assert.Equal(Magenta, Colours("MagentaPlatform").currActiveColor);
        Assert.False(Moves(0).isStunned);
        Assert.True(Moves(1).isStunned);
        Play.Hold("P2_Horizontal", 1, 0.5f);
        Assert.Equal(-8, P(1).transform.position.x, 3);
        Assert.False(Colours("MagentaPlatform").overloadObj.activeSelf);
        Play.Wait(1);
        Assert.False(Moves(1).isStunned);
    }

    /// <summary>A white peasant on a refill takes its colour and empties the spawner, which refills later; a teleporter moves the player.</summary>
    [Fact]
    public void RefillColoursAWhitePeasantAndTeleporterMovesIt()
    {
        Play.Match(1, 99, "white", "cyan");
        Play.Place(P(1), 15);
        Transform spawner = Play.Find("RefillSpawner").transform;
        Play.Place(P(0), -15);
        Play.Wait(0.1f);
        Assert.Equal(Cyan, Colours(P(0)).currActiveColor);
        Assert.Equal(Cyan, Colours(P(0)).container[0]);
        Assert.Equal(0, spawner.childCount);
        Play.Wait(5);
        Assert.Equal(1, spawner.childCount);
        Play.Place(P(0), 19.5f);
        Play.Wait(0.1f);
        Assert.Equal(-19, P(0).transform.position.x, 3);
    }

    /// <summary>A peasant holding yellow inside the yellow trigger platform bounces its visual.</summary>
    [Fact]
    public void YellowPlatformBouncesAYellowPeasant()
    {
        Setup(1, new[] { "yellow", "cyan" }, -12, 15);
        CustomAnimation bounce = Play.Get<CustomAnimation>("YellowPlatform");
        Play.Place(P(0), 5, 3.5f);
        Play.Frame();
        Play.Frame();
        Assert.True(bounce.movementVector.y < 0);
        Assert.Equal(0.1f, bounce.duration);
        Assert.Same(Colours("YellowPlatform").visualContainer[0].transform, bounce.animationTransform);
    }

    /// <summary>A magenta buff runs 1.5 times as far, a cyan buff (with particles) jumps higher and expires into
    /// DeactivateBuff once left.</summary>
    [Fact]
    public void MagentaBuffRunsFasterAndCyanBuffJumpsHigherUntilItExpires()
    {
        Setup(1, new[] { "white", "magenta" }, -19, 15);
        ComBuffs buffs = P(0).GetComponent<ComBuffs>();
        Play.Hold("P1_Horizontal", 1, 0.5f);
        float plain = P(0).transform.position.x + 19;
        float plainPeak = Peak(0);
        Play.Place(P(0), -9);
        Play.Frame();
        Play.Hold("P1_Horizontal", 1, 0.5f);
        Assert.InRange((P(0).transform.position.x + 9) / plain, 1.45f, 1.55f);
        Play.Place(P(0), 1);
        Play.Wait(0.1f);
        Assert.True(Peak(0) > plainPeak + 0.5f);
        Assert.Contains(buffs.allBuffs, buff => buff.currBuffName == Cyan);
        Assert.True(buffs.cyanEffect.GetComponent<ParticleSystem>().isPlaying);
        Play.Place(P(0), -15);
        Play.Wait(4.1f);
        Assert.DoesNotContain(buffs.allBuffs, buff => buff.currBuffName == Cyan);
        Assert.Equal(Moves(0).baseJumpVelocity, Moves(0).jumpVelocity);
        Assert.False(buffs.cyanEffect.GetComponent<ParticleSystem>().isPlaying);
    }

    /// <summary>A buff grows while its colour is touched, up to longestBuffBonus (4 s).</summary>
    [Fact]
    public void BuffGrowsWhileTouchingUpToTheBonus()
    {
        Setup(1, new[] { "white", "magenta" }, 5, 15);
        ComBuffs buffs = P(0).GetComponent<ComBuffs>();
        Assert.InRange(buffs.allBuffs.Single().timeRemaining, 0.5f, 1);
        Play.Wait(4.5f);
        Assert.InRange(buffs.allBuffs[0].timeRemaining, 3.9f, 4.1f);
    }

    /// <summary>Colour layers follow the container, and a bomb takes a colour from itself and from the player on it and
    /// freezes the player 2 s.</summary>
    [Fact]
    public void BombExplodesUnderAPlayerAndLayersFollowTheContainer()
    {
        Setup(2, new[] { "cyan", "yellow", "cyan" }, -12, -5, 15);
        int yellow = LayerMask.NameToLayer("Yellow");
        Assert.True(Physics.GetIgnoreLayerCollision(yellow, P(0).layer));
        Assert.False(Physics.GetIgnoreLayerCollision(yellow, P(1).layer));
        Play.Place(P(0), -25);
        Play.Wait(0.1f);
        Assert.Equal(ComBomb.ObjectStates.Basic, Play.Get<ComBomb>("BombPlatform").currObjectState);
        Assert.Equal(new[] { White }, Colours("BombPlatform").container);
        Assert.Equal(White, Colours("BombPlatform").currActiveColor);
        Assert.Equal(new[] { White }, Colours(P(0)).container);
        Assert.Equal(White, Colours(P(0)).currActiveColor);
        Assert.False(Moves(0).canMove);
        Play.Wait(2);
        Assert.True(Moves(0).canMove);
    }

    /// <summary>A drained player loses its last colour and holds white.</summary>
    [Fact]
    public void DrainRemovesThePlayersLastColour()
    {
        Play.Match(1, 99, "magenta", "cyan");
        Send(CEventType.PlayerGetsDrained, new DataColorLoss { player = P(0) });
        Assert.Equal(new[] { White }, Colours(P(0)).container);
        Assert.Equal(White, Colours(P(0)).currActiveColor);
    }

    /// <summary>Colour loss keeps gold, even when only gold is left, keeps the active colour while it is still held, else
    /// takes the last one held.</summary>
    [Fact]
    public void ColourLossKeepsGold()
    {
        Play.Match(1, 99, "magenta", "cyan");
        ComColorContainer colours = Colours(P(0));
        colours.container.AddRange(new[] { Cyan, Gold });
        for (int i = 0; i < 3; i++)
        {
            Assert.Empty(Play.Errors(() => Send(CEventType.PlayerGetsDrained, new DataColorLoss { player = P(0) })));
            Assert.Equal(i == 0 ? new[] { Magenta, Gold } : new[] { Gold }, colours.container);
            Assert.Equal(i == 0 ? Magenta : Gold, colours.currActiveColor);
        }
    }

    /// <summary>An action fires once per press, and the next one waits for the half-second cooldown.</summary>
    [Fact]
    public void CooldownBlocksASecondActionForHalfASecond()
    {
        Setup(1, new[] { "magenta", "yellow" }, 5, 15);
        Input.Press("P1_Color");
        Play.Wait(1);
        Assert.Equal(Cyan, Colours(P(0)).currActiveColor);
        Assert.Equal(Magenta, Colours("CyanPlatform").currActiveColor);
        Input.Release("P1_Color");
        Play.Frame();
        Play.Tap("P1_Color");
        Assert.Equal(Magenta, Colours(P(0)).currActiveColor);
        Assert.True(P(0).GetComponent<ComAbilities>().globalCD < 0.1f);
        Play.Tap("P1_Color");
        Assert.Equal(Magenta, Colours(P(0)).currActiveColor);
        Play.Wait(0.5f);
        Play.Tap("P1_Color");
        Assert.Equal(Cyan, Colours(P(0)).currActiveColor);
    }

    /// <summary>The king runs at base speed times kingSpeedBoost and scores one point per second held; peasants do not.</summary>
    [Fact]
    public void KingRunsFasterAndScoresOnePointPerSecond()
    {
        Setup(1, new[] { "magenta", "cyan" }, -15, 17);
        float start = Stats(1).currKRScore;
        Play.Hold("P2_Horizontal", -1, 0.5f);
        Assert.InRange(P(1).transform.position.x, 17 - 4.5f, 17 - 4.3f);
        Play.Wait(1.5f);
        Assert.Equal(start + 2, Stats(1).currKRScore, 1);
        Assert.Equal(0, Stats(0).currKRScore);
    }

    /// <summary>A peasant in reach of the king becomes king; the old king is stunned 2 s and back to its first colour.</summary>
    [Fact]
    public void PeasantInReachDrainsTheKing()
    {
        Setup(1, new[] { "magenta", "cyan" }, -15, 15);
        Play.Place(P(0), 13.5f);
        Play.Wait(0.1f);
        Assert.Equal(ComPlayerStats.PlayerKRState.King, Stats(0).currPlayerKRState);
        Assert.Equal(ComColorContainer.Color.never, Colours(P(0)).currActiveColor);
        Assert.Equal(ComPlayerStats.PlayerKRState.Peasant, Stats(1).currPlayerKRState);
        Assert.False(Stats(1).playerCrown.activeSelf);
        Assert.Equal(Cyan, Colours(P(1)).currActiveColor);
        Assert.True(Moves(1).isStunned);
        Play.Place(P(0), -15);
        Play.Wait(1.8f);
        Assert.True(Moves(1).isStunned);
        Play.Wait(0.2f);
        Assert.False(Moves(1).isStunned);
        Assert.Equal(ComPlayerStats.PlayerKRState.King, Stats(0).currPlayerKRState);
    }

    /// <summary>The king standing by a valuable picks it up with interact, delivers it at the Dropzone, and insta-picks on touch.</summary>
    [Fact]
    public void KingGathersDeliversAtTheDropzoneAndInstaPicks()
    {
        Setup(1, new[] { "magenta", "cyan" }, 15, -4);
        GameObject valuable = Play.Find("Valuable(Clone)");
        Play.Tap("P2_Interact");
        Assert.Same(valuable, Stats(1).heldItem);
        Assert.Same(Stats(1).itemBone.transform, valuable.transform.parent);
        Assert.False(valuable.collider.enabled);
        Play.Place(P(1), -18);
        Play.Wait(0.6f);
        float score = Stats(1).currKRScore;
        Play.Tap("P2_Interact");
        Assert.InRange(Stats(1).currKRScore - score, 5, 5.1f);
        Assert.Null(Play.Find("Valuable(Clone)"));
        Play.Place(P(1), 8);
        score = Stats(1).currKRScore;
        Play.Wait(0.1f);
        Assert.InRange(Stats(1).currKRScore - score, 2, 2.2f);
        Assert.Null(Play.Find("InstaValuable(Clone)"));
    }

    /// <summary>KingLoseObj drops the held item as a loose physics object, which is no physics object once picked up again.</summary>
    [Fact]
    public void KingLosesTheHeldItem()
    {
        Setup(1, new[] { "magenta", "cyan" }, 15, -3);
        GameObject valuable = Play.Find("Valuable(Clone)");
        Play.Place(P(1), -3, 3);
        Play.Tap("P2_Interact");
        Send(CEventType.KingLoseObj, new DataSendGO { affectedObjects = new[] { P(1) } });
        Assert.Null(Stats(1).heldItem);
        Assert.Null(valuable.transform.parent);
        Assert.True(valuable.collider.enabled);
        Assert.NotNull(valuable.GetComponent<Rigidbody>());
        Play.Wait(0.6f);
        Play.Tap("P2_Interact");
        Assert.Same(valuable, Stats(1).heldItem);
        Assert.Null(valuable.GetComponent<Rigidbody>());
    }

    /// <summary>The king's colour button adjusts the crown, resetting its running time while it moves.</summary>
    [Fact]
    public void KingAdjustsTheCrownWhileRunning()
    {
        Setup(1, new[] { "magenta", "cyan" }, -15, 12);
        Stats(1).kingToFastTime = 5;
        Play.Tap("P2_Color");
        Assert.Equal(5, Stats(1).kingToFastTime);
        Play.Wait(0.6f);
        Input.SetAxis("P2_Horizontal", 1);
        Play.Wait(0.1f);
        Play.Tap("P2_Color");
        Input.SetAxis("P2_Horizontal", 0);
        Assert.Equal(0, Stats(1).kingToFastTime);
    }

    /// <summary>Rules of a colour hit on objects: a coloured peasant gives its colour to a white object (yellow turns it into a
    /// trigger on the Yellow layer that locks its respawn points) and swaps with another coloured object.</summary>
    [Fact]
    public void ColourHitGivesToWhiteObjectsAndSwapsWithColouredOnes()
    {
        Setup(2, new[] { "yellow", "magenta", "cyan" }, -12, 5, 15);
        Play.Wait(3);
        GameObject white = Play.Find("WhitePlatform");
        List<GameObject> respawns = white.GetComponent<ComRespawnAffecting>().allRespawns;
        Assert.All(respawns, r => Assert.False(r.GetComponent<ComRespawn>().taken));
        Play.Tap("P1_Color", "P2_Color");
        Assert.Equal(Yellow, Colours(white).currActiveColor);
        Assert.Equal(White, Colours(P(0)).currActiveColor);
        Assert.Equal(LayerMask.NameToLayer("Yellow"), white.layer);
        Assert.True(white.collider.isTrigger);
        Assert.All(respawns, r => Assert.True(r.GetComponent<ComRespawn>().taken));
        Assert.Equal(Magenta, Colours("CyanPlatform").currActiveColor);
        Assert.Equal(Cyan, Colours(P(1)).currActiveColor);
        Play.Wait(3.5f);
        Assert.All(respawns, r => Assert.True(r.GetComponent<ComRespawn>().taken));
    }

    /// <summary>Rules of a colour hit on a player stood on: a white peasant takes its colour, finds nothing on a white one, and a
    /// coloured peasant swaps first colours with it.</summary>
    [Fact]
    public void ColourHitOnPlayersTakesDrainsNothingFromWhiteAndSwaps()
    {
        Setup(3, new[] { "white", "cyan", "white", "magenta" }, 5, -12, -5, 15);
        Play.Place(P(0), -5, 3.6f);
        Play.Wait(0.3f);
        Play.Tap("P1_Color");
        Assert.Equal(White, Colours(P(0)).currActiveColor);
        Assert.Equal(White, Colours(P(2)).currActiveColor);
        Play.Place(P(0), -12, 3.6f);
        Play.Wait(0.6f);
        Play.Tap("P1_Color");
        Assert.Equal(Cyan, Colours(P(0)).currActiveColor);
        Assert.Equal(White, Colours(P(1)).currActiveColor);
        Play.Place(P(1), -5, 3.6f);
        Play.Wait(0.3f);
        Play.Tap("P2_Color");
        Assert.Equal(new[] { White }, Colours(P(1)).container);
        Assert.Equal(new[] { Cyan }, Colours(P(2)).container);
        Assert.Equal(Cyan, Colours(P(2)).currActiveColor);
    }
}
