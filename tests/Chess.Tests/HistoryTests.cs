/*
 * These tests check the move list, the clocks, undo and redo, saving a finished game, and loading
 * games from PGN files. Each test feeds Game.Play a script and reads the printed screens through
 * Game.Shows, which lists them last first, so shows[0] is always the final show. The save and load
 * tests give two runs the same data folder, so files one run writes are there for the next. In the
 * load test, the first run only creates the data folder before the test writes its own PGN files
 * into ChessGames.
 */
using System.IO;
using Xunit;

// The move list and clocks, undo and redo, saving and loading games.
public class HistoryTests
{
    [Fact]
    public void DoubleTapTogglesTheNumberedMoveListAndClocksRun()
    {
        // The first doubletap, Prev and doubletap come before any move, and the whole output must
        // still hold no click sound. The two later shows come after the third move: shows[1] has
        // the list open and shows[0] has it closed.
        string output = Game.Play(Game.MatchMode + "doubletap\nclick Prev\ndoubletap\n" + Game.Taps("e2 e4", "e7 e5", "g1 f3") + "doubletap\nshow\ndoubletap\nshow\n");
        string[] shows = Game.Shows(output);
        Assert.DoesNotContain("sound: click", output);
        Assert.Contains("window \"Move List\"", shows[1]);
        Assert.Contains("[Move List] label \"1. e4 e5\\n2. Nf3\"", shows[1]);
        Assert.DoesNotContain("Move List", shows[0]);
        // The doubled backslashes match the literal "\n" that show prints inside a label. Each
        // clock must read from 1 to 9 seconds. After white's two moves and black's one, Player 2
        // is to move and is marked white, while Player 1 is grey.
        Assert.Matches("label \"Player 1\\\\n00:0[1-9]\" \\(grey\\)", shows[0]);
        Assert.Matches("label \"Player 2\\\\n00:0[1-9]\" \\(white\\)", shows[0]);
    }

    [Fact]
    public void UndoAndRedoStepThroughTheGameAndTheComputerMovesAgain()
    {
        // This run plays against the computer, so each tap pair is followed by 3 s for the reply.
        // Five shows come out: shows[4] after both moves, shows[3] after the first Prev, shows[2]
        // after the second Prev, shows[1] after Next, and shows[0] after 4 more seconds.
        string output = Game.Play("wait 0.5\ntap e2\ntap e4\nwait 3\ntap d2\ntap d4\nwait 3\nshow\ndoubletap\nclick Prev\nshow\nwait 0.7\nclick Prev\nwait 0.7\nshow\nclick Next\nwait 0.7\nshow\nwait 4\nshow\n");
        string[] shows = Game.Shows(output);
        Assert.Contains("ghost: ", shows[3]);
        Assert.Equal("....P...", Game.Rank(Game.Board(shows[2]), 4));
        Assert.Contains("[Move List] label \"1. e4 ", shows[2]);
        Assert.DoesNotContain("2. d4", shows[2]);
        Assert.Equal("...PP...", Game.Rank(Game.Board(shows[1]), 4));
        Assert.Contains("2. d4\"", shows[1]);
        // The move list has text after "2. d4", so the computer has replied again after the redo.
        // The board also differs from the redone position in shows[1].
        Assert.Matches("2\\. d4 [^\"]", shows[0]);
        Assert.NotEqual(Game.Board(shows[1]), Game.Board(shows[0]));
        Assert.Contains("sound: click at volume 1.00", output);

        // Once Fool's mate ends the game, the move list shows Prev as "(off)".
        string mate = Game.Play(Game.MatchMode + Game.Taps("f2 f3", "e7 e5", "g2 g4", "d8 h4") + "wait 0.5\ndoubletap\nshow\n");
        Assert.Contains("[Move List] button \"Prev\" (off)", Game.Shows(mate)[0]);
    }

    [Fact]
    public void FinishedGameIsSavedToThePlayersFile()
    {
        string data = Game.NewDataDir();
        string[] shows = Game.Shows(Game.Play(Game.MatchMode + Game.Taps("f2 f3", "e7 e5", "g2 g4", "d8 h4") + "wait 0.5\ndoubletap\nclick Save\nshow\nclick Yes\nshow\n", data));
        // Clicking Save must first ask for confirmation in a Save Game window, which closes after
        // Yes.
        Assert.Contains("[Save Game] label \"Do you want to save the current game?\"", shows[1]);
        Assert.DoesNotContain("Save Game", shows[0]);
        // The file is read from ChessGames under the data folder given to Play, named Player
        // 1.pgn. It must hold the White, Black and Result headers in that order and the movetext
        // ending "Qh4# 0-1".
        string saved = File.ReadAllText(Path.Combine(data, "ChessGames", "Player 1.pgn"));
        Assert.Contains("[White \"Player 1\"]\n[Black \"Player 2\"]\n[Result \"0-1\"]", saved);
        Assert.Contains("1. f3 e5 2. g4 Qh4# 0-1", saved);
    }

    [Fact]
    public void LoadMatchListsFilesAndGamesAndOpensTheChosenGame()
    {
        string data = Game.NewDataDir();
        // This first run has an empty script, but it creates the ChessGames folder the test then
        // writes into.
        Game.Play("wait 0.3\n", data);
        // In Broken.pgn the white king steps two squares in its second move.
        File.WriteAllText(Path.Combine(data, "ChessGames", "Broken.pgn"), "[White \"A\"]\n[Black \"B\"]\n\n1. e4 e5 2. Ke3 *\n");
        string[] shows = Game.Shows(Game.Play("wait 0.3\nclick Settings\nclick Match\nclick Load Match\nshow\nclick Broken\nclick 1 - A - B ?\nshow\n", data));
        // The listing also holds Anderssen and Morphy, which the test never writes. After the
        // broken game is chosen, no game opens and the Settings screen with Load Match is shown
        // again.
        Assert.Contains("button \"Anderssen\"\n  button \"Broken\"\n  button \"Morphy\"", shows[1]);
        Assert.Contains("screen: Settings", shows[0]);
        Assert.Contains("button \"Load Match\"", shows[0]);

        shows = Game.Shows(Game.Play("wait 0.3\nclick Settings\nclick Match\nclick Load Match\nclick Morphy\nshow\nclick 1 - Paul Morphy - Duke Karl / Count Isouard 1858\nwait 0.5\nshow\n", data));
        Assert.Contains("label \"Load Game\"", shows[1]);
        Assert.Contains("screen: Game", shows[0]);
        Assert.Contains("label \"Paul Morphy\\n00:00\"", shows[0]);
        Assert.Contains("label \"Duke Karl / Count Isouard\\n00:00\"", shows[0]);
        Assert.Contains("17. Rd8#\"", shows[0]);
        // The loaded game shows both names from the file with 00:00 clocks, the list ends at the
        // mating move, and rank 8 matches its final position.
        Assert.Equal(".n.Rkb.r", Game.Rank(Game.Board(shows[0]), 8));

        // In this game, 3. exd6 takes en passant. The white pawn lands on d6, and the black pawn
        // on d5 must vanish, so rank 5 reads empty.
        File.WriteAllText(Path.Combine(data, "ChessGames", "Passant.pgn"), "[White \"A\"]\n[Black \"B\"]\n\n1. e4 a6 2. e5 d5 3. exd6 *\n");
        string loadPassant = "wait 0.3\nclick Settings\nclick Match\nclick Load Match\nclick Passant\nclick 1 - A - B ?\nwait 0.5\nshow\n";
        shows = Game.Shows(Game.Play(loadPassant, data));
        Assert.Contains("3. exd6\"", shows[0]);
        Assert.Equal("p..P....", Game.Rank(Game.Board(shows[0]), 6));
        Assert.Equal("........", Game.Rank(Game.Board(shows[0]), 5));

        // Here the last move, f5-f6, is a plain push right after black's d7-d5. The d5 pawn and
        // the white pawn on e5 must stay on rank 5.
        File.WriteAllText(Path.Combine(data, "ChessGames", "Passant.pgn"), "[White \"A\"]\n[Black \"B\"]\n\n1. e4 a6 2. e5 a5 3. f4 a4 4. f5 d5 5. f6 *\n");
        shows = Game.Shows(Game.Play(loadPassant, data));
        Assert.Equal(".....P..", Game.Rank(Game.Board(shows[0]), 6));
        Assert.Equal("...pP...", Game.Rank(Game.Board(shows[0]), 5));
    }
}
