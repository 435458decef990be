/*
 * These tests play matches on one device and cover turns and camera turns, captures and special
 * moves, a computer move on a restored board, and check, mate and draw messages. MatchMode and
 * DragMatchMode open match mode through Settings, with DragMatchMode also choosing Drag and Drop.
 * Restored positions come from Game.DataDirWithBoard, which writes prefs.txt holding only the
 * listed pieces and extra preference lines. Each test reads the screens last first, so shows[0] is
 * the final show.
 */
using Xunit;

// A match on one device, captures and special moves, check, mate and draw.
public class MatchTests
{
    [Fact]
    public void MatchPlayersTakeTurnsAndTheCameraSwings()
    {
        // After e2-e4 the camera turns to 180 degrees and Player 2's label turns white. The extra
        // tap on the emptied e2 must not stop black's e7-e5 from landing, after which the camera
        // turns back to 0.
        string[] shows = Game.Shows(Game.Play(Game.MatchMode + Game.Taps("e2 e4") + "wait 1\nshow\ntap e2\n" + Game.Taps("e7 e5") + "wait 1\nshow\n"));
        Assert.Contains("camera: turned 180 degrees", shows[1]);
        Assert.Contains("label \"Player 2\\n00:0", shows[1]);
        // The search starts at the Player 2 label, so "(white)" must appear after that label.
        Assert.Contains("(white)", shows[1].Substring(shows[1].IndexOf("Player 2")));
        Assert.Equal("....P...", Game.Rank(Game.Board(shows[1]), 4));
        Assert.Contains("camera: turned 0 degrees", shows[0]);
        Assert.Equal("....p...", Game.Rank(Game.Board(shows[0]), 5));
    }

    [Fact]
    public void CapturesCastlingEnPassantAndPromotion()
    {
        // e5-d6 takes en passant and is checked in shows[2]. Black's h-pawn then runs down and
        // takes g2 while white clears f1 and g1 and castles with e1-g1. The pawn then takes the
        // castled rook on f1 and promotes, opening the Promote Pawn window in shows[1].
        string output = Game.Play(Game.DragMatchMode + Game.Drags("e2 e4", "a7 a6", "e4 e5", "d7 d5", "e5 d6") + "show\n" +
            Game.Drags("h7 h5", "g1 f3", "h5 h4", "f1 c4", "h4 h3", "e1 g1", "h3 g2", "d6 c7", "g2 f1") + "show\nclick Knight\nwait 0.5\nshow\n");
        string[] shows = Game.Shows(output);
        Assert.Equal("........", Game.Rank(Game.Board(shows[2]), 5));
        Assert.Equal("p..P....", Game.Rank(Game.Board(shows[2]), 6));
        Assert.Contains("window \"Promote Pawn\"", shows[1]);
        Assert.Contains("[Promote Pawn] button \"Queen\"", shows[1]);
        Assert.Contains("[Promote Pawn] button \"Bishop\"", shows[1]);
        Assert.DoesNotContain("Promote Pawn", shows[0]);
        // After Knight is picked, rank 1 shows the king on g1, the rook gone from h1, and a black
        // knight on f1.
        Assert.Equal("RNBQ.nK.", Game.Rank(Game.Board(shows[0]), 1));
        // Black pawns are blanked so only white's capture onto c7 is checked.
        Assert.Equal("..P.....", Game.Rank(Game.Board(shows[0]), 7).Replace("p", "."));
    }

    [Fact]
    public void ComputerPromotesToAQueenOnARestoredBoard()
    {
        // With the computer to move, the restored board holds only the three listed pieces.
        string data = Game.DataDirWithBoard("Turn=computerBlack\nAgainstComputer=True\n", "h1=90", "a8=-90", "b2=-11");
        string[] shows = Game.Shows(Game.Play("wait 4\ndoubletap\nshow\n", data));
        // Within 4 s the computer's move puts a black queen on b1, and the move list reads "1.
        // b1=Q+". The white king's square h1 is marked.
        Assert.Equal(".q.....K", Game.Rank(Game.Board(shows[0]), 1));
        Assert.Contains("marked: h1", shows[0]);
        Assert.Contains("[Move List] label \"1. b1=Q+\"", shows[0]);
    }

    [Fact]
    public void CheckMateAndDrawAreAnnounced()
    {
        // Qh5 checks the black king. The test expects e8 to be marked and the check sound to play.
        string check = Game.Play(Game.MatchMode + Game.Taps("e2 e4", "f7 f6", "d1 h5") + "show\n");
        Assert.Contains("marked: e8", Game.Shows(check)[0]);
        Assert.Contains("sound: check at", check);

        // After Fool's mate, e1 is marked and the checkmate sound plays. Answering Yes to the
        // winner's question restores the starting board.
        string mate = Game.Play(Game.MatchMode + Game.Taps("f2 f3", "e7 e5", "g2 g4", "d8 h4") + "wait 1\nshow\nclick Yes\nwait 0.5\nshow\n");
        string[] shows = Game.Shows(mate);
        Assert.Contains("marked: e1", shows[1]);
        Assert.Contains("sound: checkmate at", mate);
        Assert.Contains("label \"Player 2 is the winner.\\n\\nDo you want to start a new game?\"", shows[1]);
        Assert.Equal(Game.Start, Game.Board(shows[0]));

        // Playing dark against the computer, the player who mates is the winner.
        string won = Game.Play("wait 1\ntap a2\ntap a1\nwait 1.5\nshow\n",
            Game.DataDirWithBoard("PieceColor=1\nAgainstComputer=True\nTurn=black\n", "h1=90", "g2=17", "h2=18", "a8=-90", "a2=-41"));
        // Only the winner label in the last show, 1.5 s after the player's move, is checked.
        Assert.Contains("label \"Player 1 is the winner.", Game.Shows(won)[0]);

        // Within the trial's ten moves a draw comes from a kept game: the queen's move stalemates.
        string stalemate = Game.Play("wait 0.5\ndrag g5 g6\nwait 0.5\nshow\nclick No\nwait 0.3\nshow\n",
            Game.DataDirWithBoard("SelectionMode=1\nAgainstComputer=False\nTurn=white\nDrag=1\n", "h8=-90", "f7=90", "g5=80"));
        shows = Game.Shows(stalemate);
        Assert.Contains("label \"The match ended in draw.\\n\\nDo you want to start a new game?\"", shows[1]);
        // The draw message asks for a new game. Answering No leaves the Settings screen as the
        // last show.
        Assert.Contains("screen: Settings", shows[0]);
    }
}
