/*
 * Plays scripted sessions through Game.Play, one command per line against a data folder, and
 * checks the screens that each "show" prints. Game.Shows returns those prints newest first, so
 * shows[0] is the last show in the script and higher indices are earlier ones.
 */
using System.IO;
using Xunit;

// The start, play against the computer by taps, its level and colour, drag and drop.
public class PlayTests
{
    [Fact]
    public void StartShowsTheIntroThenTheGameAndCopiesTheBundledGamesOnce()
    {
        string data = Game.NewDataDir();
        string[] shows = Game.Shows(Game.Play("show\nwait 0.5\nshow\n", data));
        Assert.Contains("screen: Intro", shows[1]);
        Assert.Contains("image \"MyLogoTexture\"", shows[1]);
        Assert.Contains("label \"Loading...\"", shows[1]);
        Assert.Contains("screen: Game", shows[0]);
        Assert.Equal(Game.Start, Game.Board(shows[0]));
        Assert.True(File.Exists(Path.Combine(data, "ChessGames", "Morphy.pgn")));

        // The bundled games are copied only into a new folder.
        File.Delete(Path.Combine(data, "ChessGames", "Morphy.pgn"));
        // This reuses the same data folder, so ChessGames already exists and the deleted file must
        // stay gone.
        Game.Play("wait 0.5\n", data);
        Assert.False(File.Exists(Path.Combine(data, "ChessGames", "Morphy.pgn")));
    }

    [Fact]
    public void TapsSelectAndMoveAndTheComputerAnswers()
    {
        // Tapping e7, a black pawn, marks nothing; e2 is marked; the illegal e5 keeps e2 marked
        // and leaves the board alone; d2 moves the mark; d4 plays d2-d4, and the computer replies
        // within three seconds.
        string[] shows = Game.Shows(Game.Play("wait 0.5\ntap e7\nshow\ntap e2\nshow\ntap e5\nshow\ntap d2\nshow\ntap d4\nwait 0.3\nshow\nwait 3\nshow\n"));
        Assert.Contains("marked: \n", shows[5]);
        Assert.Contains("marked: e2\n", shows[4]);
        Assert.Contains("marked: e2\n", shows[3]);
        Assert.Equal(Game.Start, Game.Board(shows[3]));
        Assert.Contains("marked: d2\n", shows[2]);
        string moved = Game.Board(shows[1]), answered = Game.Board(shows[0]);
        Assert.Equal("rnbqkbnr/pppppppp/......../......../...P..../......../PPP.PPPP/RNBQKBNR", moved);
        Assert.NotEqual(moved, answered);
        // A board string is eight ranks of eight plus seven slashes, 71 characters; its last 35
        // are ranks 4 to 1, so the reply must leave White's half as it was after d4.
        Assert.EndsWith(moved.Substring(moved.Length - 35), answered);
    }

    [Fact]
    public void PlayingDarkTheComputerOpensAndTheCameraStartsFromBlack()
    {
        // shows[1] is the settings screen with Expert not yet chosen; shows[0] is the game after
        // Dark was picked.
        string[] shows = Game.Shows(Game.Play("wait 0.5\nclick Settings\nshow\nclick Dark\nclick Game\nwait 3\nshow\n"));
        Assert.Contains("grid \"( ) Expert\"", shows[1]);
        Assert.Contains("label \"Computer\\n", shows[0]);
        Assert.Contains("camera: turned 180 degrees", shows[0]);
        Assert.NotEqual(Game.Start, Game.Board(shows[0]));
        // The first 17 characters are ranks 8 and 7, Black's pieces, which stay untouched because
        // the computer opened as White.
        Assert.Equal("rnbqkbnr/pppppppp", Game.Board(shows[0]).Substring(0, 17));
    }

    [Fact]
    public void DraggedPieceMarksLegalSquaresAndGoesBackFromIllegalOnes()
    {
        // Holding e2 over e4 marks e4 and dropping plays it. After the reply, d2 held over d5
        // marks nothing, dropping there returns the pawn, and a drag off the board changes
        // nothing.
        string[] shows = Game.Shows(Game.Play("wait 0.3\nclick Settings\nclick Drag and Drop\nclick Game\nwait 0.5\n" +
            "drag e2 e4 hold\nshow\ndrop\nshow\nwait 3\ndrag d2 d5 hold\nshow\ndrop\nshow\ndrag d2 off\nshow\n"));
        Assert.Contains("marked: e4\n", shows[4]);
        Assert.Equal("....P...", Game.Rank(Game.Board(shows[3]), 4));
        Assert.Contains("marked: \n", shows[2]);
        Assert.Equal("PPPP.PPP", Game.Rank(Game.Board(shows[1]), 2));
        Assert.Equal("PPPP.PPP", Game.Rank(Game.Board(shows[0]), 2));
    }
}
