/*
 * Drives the MENU scene by typed commands, clicking its buttons by name and checking the Fade and
 * Logo images, the scene name and what Program.Run printed.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    [Fact]
    public void MenuFadesInAndTheLogoTintDrifts()
    {
        Play.Load("MENU");
        Play.Run("wait 1");
        Assert.True(Play.Get<Image>("Fade").color.a > 0.95f);
        Color first = Play.Get<Image>("Logo").color;
        Play.Run("wait 300");
        Assert.True(Play.Get<Image>("Fade").color.a <= 0);
        Assert.NotEqual(first.r, Play.Get<Image>("Logo").color.r);
        Assert.True(Cursor.visible);
    }

    [Fact]
    public void PlayFadesToBlackThenLoadsTheGame()
    {
        Play.Load("MENU");
        Play.Run("wait 120", "click Play", "wait 10");
        // Ten frames after the click the fade is part way to black and the scene is still MENU;
        // the switch to GAME comes only once more frames pass.
        Assert.True(Play.Get<Image>("Fade").color.a > 0.3f);
        Assert.Equal("MENU", EngineHost.SceneName);
        Play.Run("wait 30");
        Assert.Equal("GAME", EngineHost.SceneName);
    }

    [Fact]
    public void TutorialLoadsTheTutorialLevel()
    {
        Play.Load("MENU");
        Play.Run("click Tutorial", "wait 40");
        Assert.Equal("TUTORIAL_1", EngineHost.SceneName);
    }

    [Fact]
    public void QuitEndsTheProgram()
    {
        Play.Load("MENU");
        Assert.Equal("quit\n", Play.Run("click Quit"));
        Assert.True(EngineHost.QuitCalled);
    }

    [Fact]
    public void AnUnknownLineIsAnsweredAndTheNextCommandStillRuns()
    {
        Play.Load("MENU");
        // The unknown line is answered, and the wait after it still prints its status line.
        Assert.StartsWith("unknown command: foo\nscene=MENU", Play.Run("foo", "wait 2"));
    }
}
