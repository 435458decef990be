/*
 * Checks how the level, board set, volumes and play mode chosen in settings reach the game. Also
 * checks what survives a pause and a restart of the program with the same data folder.
 */
using UnityEngine;
using Xunit;

// The computer's level, the settings and the Game button, keeping the game.
public class SettingsTests
{
    [Fact]
    public void LevelSetsTheSearchDepth()
    {
        // The runtime is driven one command at a time through Program.Run, so the engine's static
        // state can be read between steps.
        Runtime.DataPath = Game.NewDataDir();
        Runtime.BuildScreen = Screens.Build;
        Runtime.Load("Intro");
        foreach (string command in new[] { "wait 0.3", "click Settings", "click Expert", "click Game", "wait 0.3" })
            Program.Run(command);
        Assert.Equal("Game", Application.loadedLevelName);
        // Expert gives a search depth of 5; Beginner below gives 2.
        Assert.Equal(5, GUISettingss.chessEngine.treeDepth);
        foreach (string command in new[] { "click Settings", "click Beginner", "click Game", "wait 0.3" })
            Program.Run(command);
        Assert.Equal(2, GUISettingss.chessEngine.treeDepth);
    }

    [Fact]
    public void SettingsChangeTheSetAndVolumeAndTheGameButtonKeepsOrRestartsTheGame()
    {
        // Going back with Game keeps the e2-e4 game; switching to Match starts a new one for two
        // players, and New Game resets it as well.
        string output = Game.Play("wait 0.5\nclick Settings\nclick Game\nwait 0.5\ntap e2\ntap e4\nwait 3\nshow\nclick Settings\nclick Hastings\nslider 0 0.5\nslider 1 1.5\nshow\nclick Game\nwait 0.5\nshow\n" +
            "tap d2\ntap d4\nwait 1\nclick Settings\nclick Match\nclick Game\nwait 0.5\nshow\ntap e2\ntap e4\nwait 1.2\nclick New Game\nwait 0.5\nshow\n");
        string[] shows = Game.Shows(output);
        Assert.Contains("grid \"(*) Hastings\"", shows[3]);
        // Slider 0 is the sound volume; slider 1, shown after the Music Volume label, holds 1.50.
        Assert.Contains("slider \"0.50\"\n  label \"Music Volume\"\n  slider \"1.50\"", shows[3]);
        Assert.Equal(Game.Board(shows[4]), Game.Board(shows[2]));
        Assert.Contains("board set: Hastings", shows[2]);
        Assert.Contains("sound: Hastings grab at volume 0.50", output);
        Assert.Equal(Game.Start, Game.Board(shows[1]));
        Assert.Contains("label \"Player 2\\n00:00\"", shows[1]);
        Assert.Equal(Game.Start, Game.Board(shows[0]));
    }

    [Fact]
    public void PauseKeepsTheGameAndSettingsButNotAFinishedGame()
    {
        string data = Game.NewDataDir();
        // The game is paused and quit, then a second run in the same data folder reopens it.
        string[] before = Game.Shows(Game.Play("wait 0.3\nclick Settings\nclick Drag and Drop\nclick Waterloo\nclick Game\nwait 0.5\ndrag e2 e4\nwait 3\ndoubletap\nshow\npause\nquit\n", data));
        string[] after = Game.Shows(Game.Play("wait 0.5\ndoubletap\nshow\n", data));
        Assert.Equal(Game.Board(before[0]), Game.Board(after[0]));
        Assert.Contains("board set: Waterloo", after[0]);
        // The first 25 characters from the move list label must match, so the moves are kept as
        // well as the board.
        Assert.Contains(before[0].Substring(before[0].IndexOf("[Move List] label"), 25), after[0]);

        data = Game.NewDataDir();
        // f3, e5, g4, Qh4 is the fool's mate, so this game is finished before quitting, and the
        // next start shows a fresh board.
        Game.Play(Game.DragMatchMode + Game.Drags("f2 f3", "e7 e5", "g2 g4", "d8 h4") + "wait 0.5\nquit\n", data);
        Assert.Equal(Game.Start, Game.Board(Game.Shows(Game.Play("wait 0.5\nshow\n", data))[0]));
    }
}
