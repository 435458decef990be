/*
 * Drives ChessClassicEngine through the calls its screens use and checks the board, the turn and
 * the move records it leaves behind. A call can return while the engine is still working, so every
 * move, answer or promotion is followed by Wait, which polls IsFinished before anything is read.
 * Positions come from moves played from the start, or from Board, which writes a 120-entry state
 * string for FillStateWithString, either directly or through ComputerGame. At turns a square name
 * into the letter of the piece on it, upper case for white and lower case for black.
 */
using System;
using System.Linq;
using System.Threading;
using Xunit;

// The engine's jobs through its public calls, as the screens use them.
public class EngineTests
{
    /// <summary>
    /// Only a game against the computer sets myColor, and the tests then see GameTurn read
    /// computerBlack when black is to move.
    /// </summary>
    private static ChessClassicEngine NewEngine(bool againstComputer = false)
    {
        ChessClassicEngine engine = new ChessClassicEngine();
        engine.isAgainstComputer = againstComputer;
        if (againstComputer) engine.myColor = "computerBlack";
        return engine;
    }

    private static void Wait(ChessClassicEngine engine)
    {
        // Up to 3000 polls of 10 ms, about 30 seconds, before the test fails on an engine that has
        // not finished.
        for (int i = 0; i < 3000 && !engine.IsFinished; i++) Thread.Sleep(10);
        Assert.True(engine.IsFinished);
    }

    // Moves as the drag mode sends them: "e2-e4".
    private static void Play(ChessClassicEngine engine, params string[] moves)
    {
        foreach (string move in moves)
        {
            engine.UpdateMove(move);
            Wait(engine);
        }
    }

    // White's h pawn takes its way to h8, where it waits for its promotion.
    private static readonly string[] PawnToH8 = { "h2-h4", "g7-g5", "h4-g5", "h7-h6", "g5-h6", "f8-g7", "h6-g7", "g8-f6", "g7-h8" };

    /// <summary>
    /// GetPieceAt takes a zero-based file and rank, so "e4" gives 4 and 3. Its result indexes this
    /// string: 0 is empty, 1 to 6 are white and 7 to 12 are black.
    /// </summary>
    private static char At(ChessClassicEngine engine, string square) =>
        " PRNBQKprnbqk"[engine.GetPieceAt(square[0] - 'a', square[1] - '1')];

    // A board with only the given pieces, such as "Kh1", "kh8", "pb2" (upper case white).
    private static string Board(params string[] pieces)
    {
        // Every entry starts at 99, the value the state string still opens with after play; the
        // loops below then zero the 64 playing squares.
        sbyte[] board = Enumerable.Repeat((sbyte)99, 120).ToArray();
        for (int rank = 0; rank < 8; rank++)
            for (int file = 0; file < 8; file++)
                board[91 - 10 * rank + file] = 0;
        sbyte next = 1;
        foreach (string p in pieces)
        {
            // Pawn 10, knight 20, bishop 30, rook 40, queen 80, and king 90, which any other
            // letter also gets. Each piece but a king adds a serial number in list order, and
            // black's values are negative. For example, Board("Kh1", "ka8", "pb2") writes 90 at
            // 98, -90 at 21 and -11 at 82.
            int value = "PNBRQK".IndexOf(char.ToUpper(p[0])) switch { 0 => 10, 1 => 20, 2 => 30, 3 => 40, 4 => 80, _ => 90 };
            value += value == 90 ? 0 : next++;
            board[91 - 10 * (p[2] - '1') + (p[1] - 'a')] = (sbyte)(char.IsUpper(p[0]) ? value : -value);
        }
        return string.Join(",", board);
    }

    // A game against the computer (black, at depth 2) on a board of the given pieces.
    private static ChessClassicEngine ComputerGame(string turn, params string[] pieces)
    {
        ChessClassicEngine engine = NewEngine(true);
        engine.treeDepth = 2;
        engine.FillStateWithString(Board(pieces), "False,False,False", "False,False,False", "0", false, turn, true);
        return engine;
    }

    private static void Answer(ChessClassicEngine engine)
    {
        engine.CalculateMyMove();
        Wait(engine);
    }

    [Fact]
    public void PlayerMoveIsRecordedAndPassesTheTurn()
    {
        ChessClassicEngine engine = NewEngine();
        engine.PutMove("e2", "e4", null, false);
        Wait(engine);
        // Indices 0 to 2 hold the piece, from and to. As the other tests read them, index 4 marks
        // en passant, 5 check, 6 mate, 7 stalemate or draw, 8 promotion, and 9 a finished move
        // that passed the turn.
        Assert.Equal(new[] { "P", "e2", "e4", "n", "n", "n", "n", "n", "n", "y" }, engine.gameMove);
        Assert.Equal("Pe4", engine.sanMove);
        Assert.Equal("black", engine.GameTurn);
        Assert.Equal('P', At(engine, "e4"));
        Assert.Equal(' ', At(engine, "e2"));
        Assert.Equal("e2", engine.moveFrom);
        Assert.True(engine.isToSend);
    }

    [Fact]
    public void ComputerAnswersWithALegalMove()
    {
        ChessClassicEngine engine = NewEngine(true);
        engine.treeDepth = 2;
        Play(engine, "e2-e4");
        Assert.Equal("computerBlack", engine.GameTurn);
        engine.CalculateMyMove();
        Wait(engine);
        Assert.Equal("y", engine.myGameMove[9]);
        Assert.Equal(engine.moveFrom, engine.myGameMove[1]);
        Assert.Equal(engine.moveTo, engine.myGameMove[2]);
        // The computer plays black, so the square it left is empty and the square it reached holds
        // a lower-case piece.
        Assert.Equal(' ', At(engine, engine.moveFrom));
        Assert.True(char.IsLower(At(engine, engine.moveTo)));
        Assert.EndsWith(engine.moveTo, engine.sanMove);
        Assert.Equal("white", engine.GameTurn);
    }

    [Fact]
    public void MovesAreCheckedForGeometryTurnAndKingSafety()
    {
        ChessClassicEngine engine = NewEngine();
        Assert.True(engine.IsPlayValid("pawn-white-e2-e4"));
        // e2-e5 is three squares for a pawn, and the f1 bishop's path to c4 runs through e2, where
        // a white pawn still stands.
        Assert.False(engine.IsPlayValid("pawn-white-e2-e5"));
        Assert.False(engine.IsPlayValid("bishop-white-f1-c4"));
        Assert.True(engine.IsSquareValid("e2"));
        Assert.False(engine.IsSquareValid("e7"));
        Assert.False(engine.IsSquareValid("e4"));
        Assert.True(engine.IsDestinationValid("g1", "f3"));
        Assert.False(engine.IsDestinationValid("g1", "e2"));

        // After 1. e4 f6 2. Qh5+ black must answer the check.
        Play(engine, "e2-e4", "f7-f6", "d1-h5");
        Assert.Equal("y", engine.gameMove[5]);
        Assert.Equal("e8", engine.checkedSquare);
        // The queen on h5 checks e8 along g6 and f7, a line opened by f7-f6. g7-g6 blocks that
        // line and a7-a6 does not.
        Assert.False(engine.IsPlayValid("pawn-black-a7-a6"));
        Assert.True(engine.IsPlayValid("pawn-black-g7-g6"));
    }

    [Fact]
    public void CastlingMovesTheRookToo()
    {
        ChessClassicEngine engine = NewEngine();
        Play(engine, "e2-e4", "e7-e5", "g1-f3", "b8-c6", "f1-c4", "g8-f6");
        Assert.True(engine.IsPlayValid("king-white-e1-g1"));
        Play(engine, "e1-g1");
        Assert.Equal("h1", engine.castleFrom);
        Assert.Equal("f1", engine.castleTo);
        Assert.Equal("O-O", engine.sanMove);
        Assert.Equal('K', At(engine, "g1"));
        Assert.Equal('R', At(engine, "f1"));
        Assert.Equal(' ', At(engine, "h1"));
        Assert.False(engine.IsPlayValid("king-white-g1-e1"));

        // The player may not castle out of check or across an attacked square.
        foreach (string rook in new[] { "re8", "rf8" })
        {
            // re8 checks the king down the open e file, and rf8 attacks f1, the square the king
            // would cross.
            ChessClassicEngine attacked = NewEngine();
            attacked.FillStateWithString(Board("Ke1", "Rh1", "ka8", rook), "True,True,True", "False,False,False", "0", false, "white", false);
            Assert.False(attacked.IsPlayValid("king-white-e1-g1"));
        }

        // The computer's replies hold castling once, and not across an attacked square (Rf1 sees f8).
        foreach (string[] pieces in new[] { new[] { "Ka1", "Pa2", "rh8", "ke8" }, new[] { "Ka1", "Pa2", "rh8", "Rf1", "ke8" } })
        {
            // replies[0] holds black's move count after a2-a3 with black's rights off, and
            // replies[1] with them on. Their difference is the number of castling moves the rights
            // add.
            int[] replies = new int[2];
            foreach (int rights in new[] { 0, 1 })
            {
                ChessClassicEngine replying = NewEngine();
                replying.FillStateWithString(Board(pieces), "False,False,False", rights == 1 ? "True,True,True" : "False,False,False", "0", false, "white", false);
                Play(replying, "a2-a3");
                replies[rights] = replying.possibleMoves;
            }
            Assert.Equal(pieces.Length == 4 ? 1 : 0, replies[1] - replies[0]);
        }

        // A queen's move from e1 to c1 is not castling.
        ChessClassicEngine queen = NewEngine();
        queen.FillStateWithString(Board("Ra1", "Qe1", "Kh1", "kh8"), "True,True,True", "False,False,False", "0", false, "white", false);
        Play(queen, "e1-c1");
        Assert.Equal("Qc1", queen.sanMove);
        Assert.Equal('R', At(queen, "a1"));
        Assert.Equal(' ', At(queen, "d1"));
    }

    [Fact]
    public void EnPassantTakesThePawnThatPassed()
    {
        ChessClassicEngine engine = NewEngine();
        Play(engine, "e2-e4", "a7-a6", "e4-e5", "d7-d5");
        Assert.True(engine.IsPlayValid("pawn-white-e5-d6"));
        Play(engine, "e5-d6");
        // captureData names the pawn taken on d5, not the empty landing square d6.
        Assert.Equal("black-pawn-d5", engine.captureData);
        Assert.Equal("y", engine.gameMove[4]);
        Assert.Equal("exd6", engine.sanMove);
        Assert.Equal(' ', At(engine, "d5"));
        Assert.Equal('P', At(engine, "d6"));

        // 1. h4 dxe4: the computer's capture beside a pawn that did not pass takes nothing more.
        ChessClassicEngine beside = ComputerGame("white", "Kg1", "Pe5", "Ph2", "Ne4", "ka8", "pa7", "pd5");
        Play(beside, "h2-h4");
        Answer(beside);
        Assert.Equal("n", beside.myGameMove[4]);
        Assert.Equal('P', At(beside, "e5"));

        // 1. h3 dxc6 2. bxc7: a capture from the home rank gives no en passant right.
        ChessClassicEngine home = ComputerGame("white", "Ka1", "Qc6", "Pb6", "Ph2", "kh8", "nc7", "pd7", "pg7");
        Play(home, "h2-h3");
        Answer(home);
        // The black pawn on c6 came from d7, its home rank, by a diagonal capture. So white's
        // b6-c7 takes the knight on c7 and must leave that pawn alone.
        Play(home, "b6-c7");
        Assert.Equal("n", home.gameMove[4]);
        Assert.Equal('p', At(home, "c6"));
        Assert.Equal('P', At(home, "c7"));

        // 1. e4 dxe3: the computer's only move takes en passant, and the board keeps its border.
        ChessClassicEngine taken = ComputerGame("white", "Kb6", "Nd7", "Pd3", "Pe2", "ka8", "pd4");
        Play(taken, "e2-e4");
        Answer(taken);
        Assert.Equal("dxe3", taken.sanMove);
        Assert.Equal(' ', At(taken, "e4"));
        Assert.StartsWith("99,", taken.GetStateAsString());
    }

    [Fact]
    public void PlayerChoosesThePromotedPiece()
    {
        ChessClassicEngine engine = NewEngine();
        Play(engine, PawnToH8);
        // Reaching h8 leaves the move open: index 8 marks a promotion still to choose and index 9
        // stays n. White keeps the turn until PromotePlayerPawn names the piece as square-piece.
        Assert.Equal("y", engine.gameMove[8]);
        Assert.Equal("n", engine.gameMove[9]);
        Assert.Equal("white", engine.GameTurn);
        engine.PromotePlayerPawn("h8-knight");
        Wait(engine);
        Assert.Equal("N", engine.gameMove[8]);
        Assert.Equal("y", engine.gameMove[9]);
        Assert.Equal('N', At(engine, "h8"));
        Assert.Equal("black", engine.GameTurn);
    }

    [Fact]
    public void ComputerPromotesToAQueen()
    {
        ChessClassicEngine engine = NewEngine();
        engine.treeDepth = 2;
        engine.FillStateWithString(Board("Kh1", "ka8", "pb2"), "False,False,False", "False,False,False", "0", false, "computerBlack", true);
        engine.CalculateMyMove();
        Wait(engine);
        // The test expects the computer to push b2 to b1 and choose a queen there, shown as Q in
        // index 8 and as q on the board.
        Assert.Equal("queen", engine.iPromote);
        Assert.Equal("Q", engine.myGameMove[8]);
        Assert.Equal("b1", engine.moveTo);
        Assert.Equal('q', At(engine, "b1"));
    }

    [Fact]
    public void ComputerMovesAreWrittenInSan()
    {
        ChessClassicEngine pawn = ComputerGame("computerBlack", "Kg1", "Pe5", "Ne4", "ka8", "pa7", "pd5");
        Answer(pawn);
        Assert.Equal("dxe4", pawn.sanMove);

        // Either rook may take; the letter names the one that did.
        ChessClassicEngine rook = ComputerGame("computerBlack", "Kg1", "Qd8", "Pf2", "Pg2", "Ph2", "kg7", "ra8", "rh8", "pf7", "pg6", "ph7");
        Answer(rook);
        // moveFrom[0] is a or h, so the text is Raxd8 or Rhxd8. Both rooks reach d8 along an empty
        // back rank, since the king stands on g7.
        Assert.Equal("R" + rook.moveFrom[0] + "xd8", rook.sanMove);

        // The first eight searches add noise to the scores; the ninth on this board always castles.
        // The rook on h8 is numbered second, so it holds the h rook's value (-42) that castling needs.
        string castling = Board("Kg1", "Ph2", "rh8", "pa7", "pb7", "pc7", "pf7", "pg7", "ph7", "ke8");
        ChessClassicEngine castle = NewEngine(true);
        castle.treeDepth = 2;
        // The board is reloaded before each of the nine searches, so each starts from the same
        // position and only the last result is checked.
        for (int search = 0; search < 9; search++)
        {
            castle.FillStateWithString(castling, "False,False,False", "False,True,True", "0", false, "computerBlack", true);
            Answer(castle);
        }
        Assert.Equal("O-O", castle.sanMove);
        Assert.Equal('r', At(castle, "f8"));
    }

    [Fact]
    public void MateAndStalemateAreFlagged()
    {
        ChessClassicEngine mate = NewEngine();
        Play(mate, "f2-f3", "e7-e5", "g2-g4", "d8-h4");
        // After 1. f3 e5 2. g4 Qh4, index 6 marks mate while index 7 stays n.
        Assert.Equal("y", mate.gameMove[6]);
        Assert.Equal("n", mate.gameMove[7]);
        Assert.Equal("e1", mate.checkedSquare);

        // Sam Loyd's ten-move stalemate.
        ChessClassicEngine stalemate = NewEngine();
        Play(stalemate, "e2-e3", "a7-a5", "d1-h5", "a8-a6", "h5-a5", "h7-h5", "h2-h4", "a6-h6", "a5-c7", "f7-f6",
             "c7-d7", "e8-f7", "d7-b7", "d8-d3", "b7-b8", "d3-h7", "b8-c8", "f7-g6", "c8-e6");
        Assert.Equal("n", stalemate.gameMove[6]);
        Assert.Equal("y", stalemate.gameMove[7]);
        Assert.True(stalemate.IsStaleMate);

        // In a match, black's quiet move that leaves white no move is stalemate too.
        ChessClassicEngine quiet = NewEngine();
        quiet.FillStateWithString(Board("Ka1", "kc2", "qd3"), "False,False,False", "False,False,False", "0", false, "black", false);
        // Qb3 covers a2, b2 and b1, the king on c2 also guards b1 and b2, and a1 is not attacked,
        // so white has no move and is not in check.
        Play(quiet, "d3-b3");
        Assert.Equal("y", quiet.gameMove[7]);

        // The computer mated on a kept board has no move to make.
        ChessClassicEngine mated = ComputerGame("computerBlack", "Kb6", "Qb7", "ka8");
        // Kb6 and Qb7 against ka8 is mate with black to move: Qb7 covers a7 and b8, and Kb6
        // protects the queen.
        Answer(mated);
        Assert.True(mated.Defeated);
        Assert.Null(mated.myGameMove);

        // Fifty moves without a capture or a pawn move draw the game.
        ChessClassicEngine idle = NewEngine();
        // Twelve rounds of four knight moves make 48 plies with no capture or pawn move. g1-f3,
        // the 49th, does not draw yet; g8-f6, the 50th, does.
        for (int i = 0; i < 12; i++)
            Play(idle, "b1-c3", "b8-c6", "c3-b1", "c6-b8");
        Play(idle, "g1-f3");
        Assert.Equal("n", idle.gameMove[7]);
        Play(idle, "g8-f6");
        Assert.Equal("y", idle.gameMove[7]);
    }

    [Fact]
    public void UndoAndRedoDescribeThePiecesToMove()
    {
        ChessClassicEngine engine = NewEngine();
        Play(engine, "e2-e4", "d7-d5", "e4-d5");
        // The history text gives the source square, then x and the captured square. Undo describes
        // the piece to take back in historyMove and the piece to put back in restorePiece.
        engine.UndoHistoricMove("e4-xd5", true);
        Assert.Equal("white-pawn-d5-e4", engine.historyMove);
        Assert.Equal("black-pawn-d5", engine.restorePiece);
        Assert.Equal('p', At(engine, "d5"));
        Assert.Equal('P', At(engine, "e4"));
        Assert.False(engine.CanMoveInHistory());

        engine.historyMove = engine.restorePiece = engine.captureData = string.Empty;
        engine.RedoHistoricMove("e4-xd5", true);
        Assert.Equal("white-pawn-e4-d5", engine.historyMove);
        Assert.Equal("black-pawn-d5", engine.captureData);
        Assert.Equal('P', At(engine, "d5"));

        engine.UndoHistoricMove("O-O", true);
        Assert.Equal("white-king-g1-e1", engine.historyMove);
        Assert.Equal("white-rook-f1-h1", engine.historyCastleMove);

        // Undoing an en passant capture gives the right to it back.
        ChessClassicEngine passant = NewEngine();
        Play(passant, "e2-e4", "a7-a6", "e4-e5", "d7-d5", "e5-d6");
        // The e.p. suffix marks en passant; after the undo, the d5 pawn is back and exd6 is legal
        // again.
        passant.UndoHistoricMove("e5-xd6e.p.", true);
        Assert.Equal('p', At(passant, "d5"));
        Assert.True(passant.IsPlayValid("pawn-white-e5-d6"));
    }

    [Fact]
    public void UndoOfAPromotionBringsThePawnBack()
    {
        ChessClassicEngine engine = NewEngine();
        Play(engine, PawnToH8);
        engine.PromotePlayerPawn("h8-queen");
        Wait(engine);
        // g7-xRh8Q reads as a pawn from g7 taking the rook on h8 and promoting to Q. Undo names
        // the queen to remove, the pawn to restore and the rook to put back.
        engine.UndoHistoricMove("g7-xRh8Q", true);
        Assert.Equal("white-queen-h8", engine.captureData);
        Assert.Equal("white-pawn-g7", engine.restorePawnPiece);
        Assert.Equal("black-rook-h8", engine.restorePiece);
        Assert.Equal('P', At(engine, "g7"));
        Assert.Equal('r', At(engine, "h8"));
    }

    [Fact]
    public void SanMovesAreReadAndIllegalOnesRefused()
    {
        ChessClassicEngine engine = NewEngine();
        string[] history = engine.UpdateBoardFromMoves(new[] { "e4", "e5", "Nf3", "Nc6", "Bb5", "a6", "Bxc6", "dxc6", "O-O", "Bg4+" });
        // SAN comes back in the history's long form: the source square is added, a capture is
        // written as x plus the captured piece's letter, and castling and the check sign are kept.
        Assert.Equal(new[] { "e2-e4", "e7-e5", "Ng1-f3", "Nb8-c6", "Bf1-b5", "a7-a6", "Bb5-xNc6", "d7-xBc6", "O-O", "Bc8-g4+" }, history);
        Assert.Equal('K', At(engine, "g1"));
        Assert.Equal('R', At(engine, "f1"));
        Assert.Equal('p', At(engine, "c6"));
        Assert.Equal('b', At(engine, "g4"));

        // Ke3 is no legal king move and e9 is off the board. Assert.Throws requires exactly
        // Exception, not a subtype.
        Assert.Throws<Exception>(() => NewEngine().UpdateBoardFromMoves(new[] { "e4", "e5", "Ke3" }));
        Assert.Throws<Exception>(() => NewEngine().UpdateBoardFromMoves(new[] { "e9" }));
    }

    [Fact]
    public void StateStringRestoresTheGame()
    {
        ChessClassicEngine engine = NewEngine();
        Play(engine, "e2-e4", "e7-e5", "e1-e2");
        // Fields are split by '*': the first holds the 120 board entries and the next two hold the
        // triples. After the king's move, white's triple reads True,False,True.
        string[] state = engine.GetStateAsString().Split('*');
        Assert.Equal(120, state[0].Split(',').Length);
        Assert.Equal("True,False,True", state[1]);

        ChessClassicEngine restored = NewEngine();
        restored.FillStateWithString(state[0], state[1], state[2], "0", false, "black", false);
        Assert.Equal(engine.GetStateAsString(), restored.GetStateAsString());
        Assert.Equal('K', At(restored, "e2"));
        Assert.Equal("black", restored.GameTurn);
        Assert.False(restored.IsPlayValid("king-white-e2-e1") && restored.IsSquareValid("e2"));
    }
}
