using System.IO;
using System.Linq;
using System.Xml;
using UnityEngine;
using Xunit;

public class MenuTests
{
    static readonly string[] Buttons = { "_Jump", "_B", "_Color", "_Interact" };

    static ComCharSelStats Sel
    {
        get { return Play.Get<ComCharSelStats>("GameManager"); }
    }

    static ComCharSelInfo Panel(int slot)
    {
        return Sel.players[slot - 1].GetComponent<ComCharSelInfo>();
    }

    static void Tap(string button, params int[] players)
    {
        Play.Tap(players.Select(p => "P" + p + button).ToArray());
    }

    static void Join(params int[] players)
    {
        Play.Start("CharacterSelection");
        Play.Wait(0.1f);
        Tap("_Jump", players);
        Play.Wait(0.3f);
    }

    static void Page(string axis, float value)
    {
        Play.Hold(axis, value, 0.1f);
        Play.Wait(0.2f);
    }

    static int Marked()
    {
        return Enumerable.Range(0, 4).First(b => Sel.allButtons[b].transform.position.x == Sel.allButtons[4].transform.position.x);
    }

    static void Score(int player, int times)
    {
        for (int i = 0; i < times; i++)
        {
            Play.Tap("P" + player + Buttons[Marked()]);
        }
    }

    /// <summary>
    /// Joined players get ready, the countdown runs out and the first of them wins the king game.
    /// </summary>
    static void Crown(params int[] players)
    {
        Tap("_Jump", players);
        Play.Wait(3.2f);
        Score(players[0], 10);
        Play.Wait(0.6f);
    }

    /// <summary>The stick moves down the main menu and confirm opens the entry's scene.</summary>
    [Fact]
    public void MainMenuStickAndConfirmOpenHowToPlay()
    {
        Play.Start("MainMenue");
        Play.Wait(0.1f);
        Page("P1_Vertical", -1);
        Play.Tap("P1_Jump");
        Play.Wait(0.5f);
        Assert.Equal("HowToPlay", Application.loadedLevelName);
    }

    /// <summary>Players needed follow the pads, music is made except in Credits, ManualStart starts the systems.</summary>
    [Fact]
    public void MenuStartCountsPadsAndCreatesMusicOutsideCredits()
    {
        Play.Start("MainMenue", 3);
        Play.Frame();
        Assert.Equal(3, Sel.playersNeededForGame);
        Assert.NotNull(Play.Find("Music(Clone)"));
        Assert.True(Play.Get<AudioSource>("Systems").isPlaying);
        Play.Start("Credits");
        Play.Frame();
        Assert.Null(Play.Find("Music(Clone)"));
    }

    /// <summary>A random track's intro plays, then that track's loop.</summary>
    [Fact]
    public void MusicPlaysTheIntroThenItsLoop()
    {
        Play.Start("MainMenue");
        Play.Frame();
        AudioSource source = Play.Get<AudioSource>("Systems");
        AudioClip intro = source.clip;
        Assert.EndsWith("Intro", intro.name);
        Play.Wait(intro.length - 0.2f);
        Assert.Same(intro, source.clip);
        Play.Wait(0.4f);
        Assert.Equal(intro.name.Replace("Intro", ""), source.clip.name);
        Assert.True(source.loop && source.isPlaying);
    }

    /// <summary>A stick push before joining is harmless; confirm on the join entry opens the light and panels; paging
    /// sets the colour.</summary>
    [Fact]
    public void JoiningOpensThePanelAndPagingPicksAColour()
    {
        Play.Start("CharacterSelection");
        Play.Wait(0.1f);
        Page("P1_Vertical", -1);
        ComCharSelInfo p1 = Panel(1);
        Assert.True(p1.currentActiveElement.graphicsActive.activeSelf);
        Tap("_Jump", 1);
        Play.Wait(0.3f);
        Assert.False(p1.joinElement.activeSelf);
        Assert.True(p1.joinedElements.activeSelf && p1.GUIElements.activeSelf && p1.infoValid);
        Assert.True(p1.spot.spotAngle >= 40);
        Assert.False(Panel(2).joinedElements.activeSelf);
        Page("P1_Vertical", -1);
        Page("P1_Horizontal", 1);
        Assert.Equal("magenta", p1.color);
    }

    /// <summary>A head paged across on a panel that has not joined leaves that panel free to join.</summary>
    [Fact]
    public void PagingAcrossAnUnjoinedPanelsHeadLeavesItFreeToJoin()
    {
        Join(1, 2, 3);
        Page("P1_Horizontal", -1);
        Assert.True(Panel(1).Grayouter.activeSelf);
        Page("P1_Horizontal", 1);
        Tap("_Jump", 4);
        Play.Wait(0.3f);
        ComCharSelInfo p4 = Panel(4);
        Assert.True(p4.joinedElements.activeSelf);
        Assert.Equal(0, p4.readyState);
    }

    /// <summary>Confirm readies a joined player, B undoes it.</summary>
    [Fact]
    public void ConfirmReadiesAndUndoTakesItBack()
    {
        Join(1, 2);
        ComCharSelInfo p1 = Panel(1);
        Tap("_Jump", 1);
        Assert.True(Sel.playersReady[0] && p1.playerReady && p1.undo.activeSelf);
        Assert.False(p1.GUIElements.activeSelf);
        Tap("_B", 1);
        Assert.False(Sel.playersReady[0] || p1.playerReady || p1.undo.activeSelf);
        Assert.True(p1.GUIElements.activeSelf);
        Assert.False(Sel.gameGUI.activeSelf);
    }

    /// <summary>Once all joined are ready, a countdown runs and the first to 10 on the marked button is king.</summary>
    [Fact]
    public void KingGameCrownsTheFirstToScoreTen()
    {
        Join(1, 2);
        Tap("_Jump", 1, 2);
        Assert.True(Sel.gameGUI.activeSelf);
        Assert.False(Sel.selectionGUI.activeSelf);
        Assert.Equal("3", Sel.timeTilGame.text);
        Play.Wait(3.2f);
        Assert.True(Sel.allButtons[4].activeSelf);
        Score(2, 10);
        Play.Wait(0.7f);
        Assert.True(Panel(2).crowns[1].activeSelf);
        Assert.InRange(Panel(2).crowns[1].transform.localScale.x, 0.09f, 0.1f);
        ComCharSelInfo level = Sel.players[4].GetComponent<ComCharSelInfo>();
        Assert.True(level.gameObject.activeSelf && level.canUse);
        Assert.Equal(2, level.id);
        Assert.False(Sel.gameGUI.activeSelf);
    }

    /// <summary>The king's level choice writes the match file, names it in currentGame.xml and loads the level.</summary>
    [Fact]
    public void LevelChoiceWritesTheMatchFileAndLoadsTheLevel()
    {
        Join(1, 2);
        Crown(1, 2);
        Page("P1_Vertical", 1);
        Page("P1_Horizontal", 1);
        Play.Tap("P1_Jump");
        Play.Wait(0.1f);
        Assert.Equal("Level1", Application.loadedLevelName);
        XmlDocument current = new XmlDocument();
        current.Load(Path.Combine(Play.DataPath, "xml", "currentGame.xml"));
        string name = current.GetElementsByTagName("MainInfo")[0].InnerText;
        Assert.StartsWith("GameInformation", name);
        XmlDocument match = new XmlDocument();
        match.Load(Path.Combine(Play.DataPath, "xml", name + ".xml"));
        Assert.Equal("20", match.GetElementsByTagName("Goal")[0].InnerText);
        Assert.Equal("0", match.GetElementsByTagName("KingNr")[0].InnerText);
        Assert.Equal("2", match.GetElementsByTagName("PlayerCount")[0].InnerText);
        Assert.Equal(2, match.GetElementsByTagName("Player").Count);
    }

    /// <summary>The credits scroll for 102 s and B on any pad returns; in HowToPlay button 0 or Escape returns.</summary>
    [Fact]
    public void CreditsAndHowToPlayReturnToMainMenu()
    {
        Play.Start("Credits");
        Play.Wait(1);
        Transform text = Play.Find("CreditsText").transform;
        Assert.InRange(text.position.y, 1.9f, 2.1f);
        Play.Wait(102);
        Assert.InRange(text.position.y, 203.9f, 204.1f);
        Input.Press("P3_B");
        Play.Frame();
        Assert.Equal("MainMenue", Application.loadedLevelName);
        foreach (string key in new[] { "JoystickButton0", "Escape" })
        {
            Play.Start("HowToPlay");
            Play.Wait(0.1f);
            Play.Tap(key);
            Assert.Equal("MainMenue", Application.loadedLevelName);
        }
    }

    /// <summary>Paging wraps at both ends, and a held stick moves once per waitDuration.</summary>
    [Fact]
    public void PagingWrapsAndAHeldStickMovesOncePerWait()
    {
        Join(1);
        ComCharSelInfo p1 = Panel(1);
        Play.Hold("P1_Vertical", -1, 0.2f);
        Assert.Equal("Colour", p1.currentActiveElement.name);
        Play.Hold("P1_Horizontal", 1, 0.2f);
        Assert.Equal("magenta", p1.color);
        Play.Hold("P1_Horizontal", 1, 0.4f);
        Assert.Equal("yellow", p1.color);
        Play.Wait(0.3f);
        Page("P1_Horizontal", 1);
        Assert.Equal("white", p1.color);
        Page("P1_Horizontal", -1);
        Assert.Equal("yellow", p1.color);
        Assert.True(p1.currentActiveElement.options[3].activeSelf);
        Assert.False(p1.currentActiveElement.options[0].activeSelf);
    }

    /// <summary>A head another player uses greys out and hides confirm; changing away un-greys that player, in
    /// whichever slots the two joined.</summary>
    [Fact]
    public void UsedHeadGreysOutUntilTheOtherPlayerChangesAway()
    {
        Join(3, 4);
        ComCharSelInfo p4 = Panel(4);
        Page("P4_Horizontal", -1);
        Assert.True(p4.Grayouter.activeSelf);
        Assert.False(p4.confirm.activeSelf || p4.infoValid);
        Tap("_Jump", 4);
        Assert.Equal(0, p4.readyState);
        Page("P3_Horizontal", -1);
        Assert.False(p4.Grayouter.activeSelf);
        Assert.True(p4.confirm.activeSelf && p4.infoValid);
        Assert.Equal("Bob", Panel(3).nameTag.text);
        Tap("_Jump", 4);
        Assert.Equal(1, p4.readyState);
    }

    /// <summary>While ready the stick is locked; undo (B) reopens it, also on a panel without an undo marker.</summary>
    [Fact]
    public void ReadyLocksTheCursorUntilUndo()
    {
        Join(1, 2);
        ComCharSelInfo p1 = Panel(1);
        p1.undo = null;
        Tap("_Jump", 1);
        Page("P1_Vertical", -1);
        Page("P1_Horizontal", 1);
        Assert.Equal("Head", p1.currentActiveElement.name);
        Assert.Equal(0, p1.headID);
        Tap("_B", 1);
        Assert.False(p1.playerReady);
        Page("P1_Vertical", -1);
        Assert.Equal("Colour", p1.currentActiveElement.name);
    }

    /// <summary>Confirm toggles a Switch entry, and vertical moves stay locked while it is on.</summary>
    [Fact]
    public void SwitchTogglesAndLocksVerticalMovesWhileOn()
    {
        Join(1);
        ComCharSelInfo p1 = Panel(1);
        Page("P1_Horizontal", 1);
        Page("P1_Vertical", 1);
        MenueElement aim = p1.currentActiveElement;
        Assert.Equal("AimSwitch", aim.name);
        Tap("_Jump", 1);
        Assert.Equal(1, aim.currentOption);
        Page("P1_Vertical", 1);
        Assert.Same(aim, p1.currentActiveElement);
        Tap("_Jump", 1);
        Assert.Equal(0, aim.currentOption);
        Assert.False(aim.graphicsActive.activeSelf);
        Page("P1_Vertical", 1);
        Assert.Equal("Body", p1.currentActiveElement.name);
        Assert.Equal(0, p1.readyState);
    }

    /// <summary>Only the marked button scores; the king's rivals' lights close and input freezes for 0.5 s.</summary>
    [Fact]
    public void KingGameScoresOnlyTheMarkedButtonAndFreezesInput()
    {
        Join(1, 2);
        Tap("_Jump", 1, 2);
        Play.Wait(3.2f);
        Play.Tap("P2" + Buttons[(Marked() + 1) % 4]);
        Assert.True(string.IsNullOrEmpty(Panel(2).clickCounterTxt.text));
        Score(2, 1);
        Assert.Equal("1", Panel(2).clickCounterTxt.text);
        Score(1, 10);
        Assert.False(Panel(2).crowns[1].activeSelf);
        Assert.True(Panel(1).crowns[0].activeSelf);
        ComCharSelInfo level = Sel.players[4].GetComponent<ComCharSelInfo>();
        Assert.Equal(1, level.id);
        Play.Hold("P1_Vertical", -1, 0.3f);
        Assert.Equal("Level", level.currentActiveElement.name);
        Play.Wait(0.3f);
        Page("P1_Vertical", -1);
        Assert.Equal("GameMode", level.currentActiveElement.name);
        Assert.True(Panel(1).spot.spotAngle >= 40);
        Assert.True(Panel(2).spot.spotAngle < 39);
        Assert.True(Panel(3).spot.spotAngle < 30);
    }

    /// <summary>When the king game starts, the panels of players who did not join fade out.</summary>
    [Fact]
    public void PlayersWhoDidNotJoinFadeOut()
    {
        Join(1, 3);
        Tap("_Jump", 1, 3);
        Play.Wait(0.25f);
        Assert.False(Panel(2).joinSign.activeSelf || Panel(4).joinSign.activeSelf);
        Assert.True(Panel(3).joinSign.activeSelf);
        Assert.InRange(Panel(2).joinPlayer[0].GetComponent<Renderer>().material.color.a, 0.3f, 0.7f);
        Assert.Equal(1, Panel(3).joinPlayer[0].GetComponent<Renderer>().material.color.a);
        Assert.True(Panel(3).clickCounter.activeSelf);
        Assert.False(Panel(4).clickCounter.activeSelf);
    }

    /// <summary>Level1 reads the match file back, one player per ready player with name, colour, head and pad.</summary>
    [Fact]
    public void LevelReadsThePlayersFromTheMatchFile()
    {
        Join(1, 3);
        Page("P3_Vertical", -1);
        Page("P3_Horizontal", 1);
        Page("P3_Horizontal", 1);
        Crown(1, 3);
        Play.Tap("P1_Jump");
        Play.Wait(0.1f);
        Assert.Equal(2, Play.Players.Length);
        GameObject p3 = Play.Players[1];
        Assert.Equal("Cid", p3.GetComponent<ComPlayerStats>().playerName);
        Assert.Equal(ComColorContainer.Color.cyan, p3.GetComponent<ComColorContainer>().currActiveColor);
        Assert.True(p3.GetComponent<ComCustomisation>().allHeads[2].activeSelf);
        Assert.Same(p3, Play.Stats.playerController[2]);
        Assert.Null(Play.Stats.playerController[1]);
        Assert.Same(Play.Players[0], Play.Stats.playerController[0]);
        Assert.Equal(0, Play.Stats.startKing);
        Assert.Equal(10, Play.Stats.winCondition);
    }
}
