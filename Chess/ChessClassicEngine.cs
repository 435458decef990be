/*
 * Plays chess on a 120-cell sbyte array: rows 2 to 9 are ranks 8 to 1, columns 1 to 8 are files a
 * to h, other cells hold the border value 99, and e2 is index 85. Each piece has its own signed
 * value, white positive, so Array.IndexOf can find it. Human moves run on a background thread that
 * updates the board, writes SAN and gameMove flags, and counts the replies to detect check, mate
 * and stalemate. GetBestMove runs alpha-beta over TreeNode paths, which UpdateBoardState replays
 * onto board copies for EvaluateBoard. myColor picks the side that move generation treats as its
 * own; gameTurn, castling and en passant fields persist between calls.
 */
using UnityEngine;


using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;


/**
    * The Chess Engine interprets the rules and can be used with different visual boards.
    */
public class ChessClassicEngine
{
    /// <summary>
    /// Codes that GetPieceAt returns for the occupant of a square: white pieces are 1 to 6 and
    /// black pieces 7 to 12. The first member, board, equals 0, the value of an empty square, and
    /// is cast to sbyte wherever a square is emptied.
    /// </summary>
    public enum setPieces
    {
        board,
        wPawn,
        wRook,
        wKnight,
        wBishop,
        wQueen,
        wKing,
        bPawn,
        bRook,
        bKnight,
        bBishop,
        bQueen,
        bKing
    }

#region Vars
    // The chessboard in a 1D array.
    private sbyte[] board = {
                                99,  99,  99,  99,  99,  99,  99,  99,  99,  99, 
                                99,  99,  99,  99,  99,  99,  99,  99,  99,  99, 
                                99, -41, -21, -31, -80, -90, -32, -22, -42,  99, 
                                99, -11, -12, -13, -14, -15, -16, -17, -18,  99, 
                                99,   0,   0,   0,   0,   0,   0,   0,   0,  99, 
                                99,   0,   0,   0,   0,   0,   0,   0,   0,  99, 
                                99,   0,   0,   0,   0,   0,   0,   0,   0,  99, 
                                99,   0,   0,   0,   0,   0,   0,   0,   0,  99, 
                                99,  11,  12,  13,  14,  15,  16,  17,  18,  99, 
                                99,  41,  21,  31,  80,  90,  32,  22,  42,  99, 
                                99,  99,  99,  99,  99,  99,  99,  99,  99,  99, 
                                99,  99,  99,  99,  99,  99,  99,  99,  99,  99 
                            };
    // All possible moves of this piece on the 1D array board.
    private sbyte[] bishopMoves = { -11, -9, 9, 11};
    /// <summary>
    /// Rook steps: ±1 moves one file along a row and ±10 moves one rank, because every row of the
    /// array is ten cells wide; bishops use ±9 and ±11, the diagonals.
    /// </summary>
    private sbyte[] rookMoves = { -1, +1, -10, +10};
    /// <summary>
    /// Knight jumps as index offsets: ±21 and ±19 cross two ranks and one file, ±12 and ±8 cross
    /// one rank and two files. The two border rows above and below the board let a jump of 21 from
    /// any playing square land on a 99 cell inside the array.
    /// </summary>
    private sbyte[] knightMoves = { -21, -19, -12, -8, +8, +12, +19, +21 };
    /// <summary>
    /// Black pawn offsets in the order single step, double step, then the two diagonal captures.
    /// Black advances toward higher indices, from rank 7 (row 3) down to rank 1 (row 9).
    /// </summary>
    private sbyte[] blackPawnMoves = { +10, +10 * 2, +10 - 1, +10 + 1 };
    /// <summary>
    /// White pawn offsets in the same order, advancing toward lower indices.
    /// </summary>
    private sbyte[] whitePawnMoves = { -10, -10 * 2, -10 + 1, -10 - 1 };
    /// <summary>
    /// The eight king and queen directions with the two ±1 steps first, so IsPlayValidQueen can
    /// leave them out by starting its loop at index 2 for differences of 9 or more.
    /// </summary>
    private sbyte[] allMoves = { -1, +1, -11, -10, -9, +9, +10, +11 };
    /// <summary>
    /// King steps plus ±2, which are the castling moves toward the h file (+2) and the a file (-2);
    /// validation and generation handle those two separately from the single steps.
    /// </summary>
    private sbyte[] kingMoves = { -11, -10, -9, -2, -1, +1, +2, +9, +10, +11 };

    // The AI will evaluate position for each of these grids.
    private sbyte[] pawnScore =
                            {
                                +100, +100, +100, +100, +100, +100, +100, +100, 
                                  +50, +50, +50, +50, +50, +50, +50, +50, 
                                  +10, +10, +20, +30, +30, +20, +10, +10, 
                                   +5,  +5, +10, +25, +25, +10,  +5,  +5, 
                                   +0,  +0,  +0, +20, +20,  +0,  +0,  +0, 
                                   +5,  -5, -10,  +0,  +0, -10,  -5,  +5, 
                                   +5, +10, +10, -20, -20, +10, +10,  +5, 
                                   +0,  +0,  +0,  +0,  +0,  +0,  +0,  +0
                            };
    /// <summary>
    /// Piece-square tables are laid out from white's side: entry 0 is a8 and entry 63 is h1,
    /// reached from an index by 8 * (row - 2) + (file - 1). Black pieces read entry 63 minus that,
    /// which mirrors both rank and file.
    /// </summary>
    private sbyte[] knightScore =
                            {
                                -50, -40, -30, -30, -30, -30, -40, -50, 
                                -40, -20,  +0,  +0,  +0,  +0, -20, -40, 
                                -30,  +0, +10, +15, +15, +10,  +0, -30, 
                                -30,  +5, +15, +20, +20, +15,  +5, -30, 
                                -30,  +0, +15, +20, +20, +15,  +0, -30, 
                                -30,  +5, +10, +15, +15, +10,  +5, -30, 
                                -40, -20,  +0,  +5,  +5,  +0, -20, -40, 
                                -50, -40, -30, -30, -30, -30, -40, -50
                            };
    private sbyte[] bishopScore =
                            {
                                -20, -10, -10, -10, -10, -10, -10, -20, 
                                -10,  +0,  +0,  +0,  +0,  +0,  +0, -10, 
                                -10,  +0,  +5, +10, +10,  +5,  +0, -10,
                                -10,  +5,  +5, +10, +10,  +5,  +5, -10,
                                -10,  +0, +10, +10, +10, +10,  +0, -10,
                                -10, +10, +10, +10, +10, +10, +10, -10,
                                -10,  +5,  +0,  +0,  +0,  +0,  +5, -10,
                                -20, -10, -10, -10, -10, -10, -10, -20,
                            };
    private sbyte[] rookScore =
                            {
                                  +0,  +0,  +0,  +0,  +0,  +0,  +0,  +0,
                                  +5, +10, +10, +10, +10, +10, +10,  +5,
                                  -5,  +0,  +0,  +0,  +0,  +0,  +0,  -5,
                                  -5,  +0,  +0,  +0,  +0,  +0,  +0,  -5,
                                  -5,  +0,  +0,  +0,  +0,  +0,  +0,  -5,
                                  -5,  +0,  +0,  +0,  +0,  +0,  +0,  -5,
                                  -5,  +0,  +0,  +0,  +0,  +0,  +0,  -5,
                                  +0,  +0,  +0,  +5,  +5,  +0,  +0,  +0
                            };
    private sbyte[] queenScore =
                            {
                                -20, -10, -10,  -5,  -5, -10, -10, -20,
                                -10,  +0,  +0,  +0,  +0,  +0,  +0, -10,
                                -10,  +0,  +5,  +5,  +5,  +5,  +0, -10,
                                 -5,  +0,  +5,  +5,  +5,  +5,  +0,  -5,
                                  +0,  +0,  +5,  +5,  +5,  +5,  +0,  -5,
                                -10,  +5,  +5,  +5,  +5,  +5,  +0, -10,
                                -10,  +0,  +5,  +0,  +0,  +0,  +0, -10,
                                -20, -10, -10,  -5,  -5, -10, -10, -20
                            };
    /// <summary>
    /// Used for a king while its side still has eight or more pieces, king included; below that,
    /// EvaluateBoard uses kingEndScore instead.
    /// </summary>
    private sbyte[] kingScore =
                            {
                                -30, -40, -40, -50, -50, -40, -40, -30,
                                -30, -40, -40, -50, -50, -40, -40, -30,
                                -30, -40, -40, -50, -50, -40, -40, -30,
                                -30, -40, -40, -50, -50, -40, -40, -30,
                                -20, -30, -30, -40, -40, -30, -30, -20,
                                -10, -20, -20, -20, -20, -20, -20, -10,
                                +20,  +20,  +0,  +0,  +0,  +0, +20, +20,
                                +20, +30, +10,  +0,  +0, +10, +30, +20
                            };
    /// <summary>
    /// Endgame king table, with its highest value (+40) on d4, e4, d5 and e5.
    /// </summary>
    private sbyte[] kingEndScore =
                            {
                                -50, -40, -30, -20, -20, -30, -40, -50,
                                -30, -20, -10,  +0,  +0, -10, -20, -30,
                                -30, -10, +20, +30, +30, +20, -10, -30,
                                -30, -10, +30, +40, +40, +30, -10, -30,
                                -30, -10, +30, +40, +40, +30, -10, -30,
                                -30, -10, +20, +30, +30, +20, -10, -30,
                                -30, -30,  +0,  +0,  +0,  +0, -30, -30,
                                -50, -30, -30, -30, -30, -30, -30, -50
                            };

    // Check for uncompleted kingside or queenside white castling.
    private bool[] wKingCastle = { true, true, true };
    // Check for uncompleted kingside or queenside black castling.
    private bool[] bKingCastle = { true, true, true };

    // Each index represents a file and each array cell 
    // the amount of white pawns in that file.
    private byte[] whitePawnCount = new byte[8];
    /// <summary>
    /// whitePawnCount and this array are filled by EvaluatePawn in steps of 10 per pawn on a file.
    /// EvaluateBoardPawns reads them only as zero or non-zero, and ResetPawnCount zeroes them at
    /// the end of every evaluation.
    /// </summary>
    private byte[] blackPawnCount = new byte[8];

    // To parse san moves into board moves.
    private string pieceAbr = "RNBQK";

    // My chess engine public vars.
    public string moveFrom;
    /// <summary>
    /// moveFrom and moveTo hold squares such as e2 and e4. PutMove sets them for a human move and
    /// GetMoveToPlay sets them for the computer's move.
    /// </summary>
    public string moveTo;
    /// <summary>
    /// Rook squares of the last castle, set in UpdateMoveInternal for a human castle and in
    /// GetMoveToPlay for the computer's; ClearMyMove empties them together with moveFrom and
    /// moveTo.
    /// </summary>
    public string castleFrom;
    public string castleTo;
    /// <summary>
    /// Written by GetKingPosition and copied by its callers into checkedSquare.
    /// </summary>
    public string kingPosition;
    /// <summary>
    /// When false, UpdateMoveInternal clears myColor after disambiguation, which sends it down the
    /// two-player branch; FillStateWithString sets this flag from the loaded state.
    /// </summary>
    public bool isAgainstComputer;
    /// <summary>
    /// Number of replies found after a two-player move; three or fewer start the deeper surrender
    /// count.
    /// </summary>
    public int possibleMoves;
    /// <summary>
    /// Copied into internalTreeDepth by CalculateMyMove; search nodes at this level are scored
    /// instead of expanded.
    /// </summary>
    public int treeDepth = 4;
    /// <summary>
    /// Score of the position after a two-player move, taken from the side of the player who just
    /// moved.
    /// </summary>
    public int boardScore;
    /// <summary>
    /// Set when the surrender count finds, three plies ahead, some line that leaves fewer than 3
    /// moves.
    /// </summary>
    public bool isToSurrender;
    /// <summary>
    /// "computerBlack" makes the black pieces myPieces during generation and makes scores come from
    /// black's side; every other value, empty included, does the same for white. It is also
    /// compared with gameTurn before PromotePlayerPawnInternal starts a search.
    /// </summary>
    public string myColor = string.Empty;
    public bool isLoaded;
    /// <summary>
    /// Promotion name passed to PutMove, or "queen" after the computer promotes; GetBestMove
    /// empties it at the start of a search.
    /// </summary>
    public string iPromote;
    /// <summary>
    /// Last capture as color-piece-square, e.g. black-pawn-d5, written by WriteCapturedPiece; each
    /// call replaces the previous text.
    /// </summary>
    public string captureData = String.Empty;
    /// <summary>
    /// Square of the king in check in algebraic form, or empty.
    /// </summary>
    public string checkedSquare = String.Empty;
    /// <summary>
    /// Result slots of the last human move; UpdateMoveInternal lists what each of its ten entries
    /// holds.
    /// </summary>
    public string[] gameMove;
    /// <summary>
    /// The same ten slots for the computer's move, filled by GetBestMove.
    /// </summary>
    public string[] myGameMove;
    /// <summary>
    /// SAN text of the last move, built by UpdateMoveInternal or GetBestMove.
    /// </summary>
    public string sanMove;
    /// <summary>
    /// Square of the pawn that has just advanced two squares and may be taken en passant, not the
    /// square it passed over; 0 when there is none. After e2-e4 it is 65.
    /// </summary>
    public sbyte passantSquare;
    /// <summary>
    /// historyMove, historyCastleMove and restorePiece are left by UndoHistoricMove and
    /// RedoHistoricMove in the form color-piece-from-to or color-piece-square. CanMoveInHistory is
    /// true only when all three are empty again.
    /// </summary>
    public string historyMove = String.Empty;
    public string historyCastleMove = String.Empty;
    public string restorePiece = String.Empty;
    /// <summary>
    /// Pawn to put back, written as color-pawn-square, when a promotion is undone.
    /// </summary>
    public string restorePawnPiece = String.Empty;
    /// <summary>
    /// The opposite of the wasSent argument last given to PutMove.
    /// </summary>
    public bool isToSend;

    // A temporal array to evaluate future positions.
    private sbyte[] auxBoard;

    // The player and computer internal values for board evaluation.
    // The bigger the value the state is better for this player.
    private int whiteState;
    /// <summary>
    /// whiteState and this field are rebuilt by each EvaluateBoard call from material, table,
    /// mobility and pawn terms.
    /// </summary>
    private int blackState;

    // Another temporal array to evaluate current/older positions.
    private sbyte[] boardEval;

    // Pivot value.
    private sbyte piecePos;

    // Attacking pieces when looking for checks.
    private sbyte[] playerAttackPieces;
    private sbyte[] myAttackPieces;

    // How deep the engine should calculate moves.
    private int internalTreeDepth;

    // Keeps track of the progress the player has without
    // eating pieces or moving pawns.
    private int idleMoveCounter;

    // Whether we are calculating possible opponent moves -Parsing is different-.
    private bool checkForCheck;

    // Holds the node with the higher value for AI after 
    // evaluation has been completed.
    private int bestPlay;

    // A flag to check for the completion of the state evaluation.
    private bool isFinished;
    /// <summary>
    /// Added to the base value of a promoted piece and then lowered by one. It starts from 9 in
    /// InitMe, so successive promotions get different values.
    /// </summary>
    private Int32 promotionID;

    // The root node of the tree to evaluate ATM.
    private TreeNode rootNode;

    // Whether the last computer move was a castle.
    private bool isCastle;

    /// <summary>
    /// inCheck is set for the side that must reply after a human move or promotion; GetBestMove
    /// sets playerCheck for the human side after the computer moves. The InCheck and PlayerCheck
    /// setters write both fields.
    /// </summary>
    private bool inCheck;
    private bool playerCheck;

    // Whether a generated node is in check.
    private bool nodeInCheck;

    // If the player or the AI are out of valid moves.
    private bool defeated;

    // If both/no players are in check and no further movements are available.
    private bool isStaleMate;

    // Piece values of both kings.
    private sbyte bKing;

    /// <summary>
    /// The kings' values, 90 and -90, looked up with Array.IndexOf whenever a king's square is
    /// needed.
    /// </summary>
    private sbyte wKing;

    // Players values for the suggested move.
    private sbyte playerFrom;
    /// <summary>
    /// Array indices of the move being validated or played, parsed from squares, so e2 becomes 85.
    /// </summary>
    private sbyte playerTo;
    /// <summary>
    /// True while passantSquare holds a pawn that the next move may take en passant.
    /// </summary>
    private bool playerPassant;

    /// <summary>
    /// Background thread for UpdateMoveInternal, PromotePlayerPawnInternal or GetBestMove; every
    /// method that starts one aborts the previous thread first.
    /// </summary>
    private System.Threading.Thread evalThread;


    // Eval vars.

    // Bishop pair board evaluation variables.
    private int wBishopCount;
    private int bBishopCount;

    // A Temporal array holding ally pieces.
    private sbyte[] myPieces;

    // A Temporal array holding op pieces.
    private sbyte[] playerPieces;

    // Current ply board state.
    private sbyte[] boardState;

    // Last node accumulated for evaluations/parsing.
    private TreeNode tmpNode;

    // History up to last node collection for evaluations/parsing.
    private Stack<sbyte> moveHistory;

    // A holder for the amount of moves from a node in a tree to the parent.
    private int updateBSCounter;

    // Piece evaluation element to update board from node.
    private sbyte updateBSFrom;
    private sbyte updateBSTo;

    // Pieces iterator.
    private int pieceIter;

    // Generic evaluation variables.
    private int evalIter;
    /// <summary>
    /// evalIter and evalIter2 are fields shared by the validation and generation loops, so one such
    /// loop cannot call another that also uses them.
    /// </summary>
    private int evalIter2;

    // Board and play validation elements.
    private bool isValidMovePiece;
    private bool isCapturePiece;
    /// <summary>
    /// Landing square of a generated double step, handed to the child node; 0 for other pawn moves.
    /// </summary>
    private sbyte pawnIsPassant;
    private bool isPawnCapturePassant;

    // Check elements.
    private int checkIterI;
    private int checkIterJ;
    private int checkAtPos;
    private int aPieceIter;

    // Board evaluation support and counters.
    private sbyte whiteCountBE;
    private sbyte blackCountBE;
    private sbyte wKingPosBE;
    private sbyte bKingPosBE;
    private int nPosBE;
    private int iterBE;

    // Temporal value.
    private int alphaBetaTmp;

    // How interlaced turns are decided.
    /// <summary>
    /// The color of the currrent player's turn given as string.
    /// </summary>
    public string GameTurn
    {
        get
        {
            return gameTurn;
        }

        set
        {
            gameTurn = value;
        }
    }
    /// <summary>
    /// The code here assigns "white", "black", "computerWhite" or "computerBlack". Turn tests use
    /// Contains("hite") or Contains("lack") so that both the plain and the computer form of a color
    /// match.
    /// </summary>
    private string gameTurn;

    // Move validation elements.
    private sbyte validDiff;
    private string[] validPlay;
    private bool playIsValid;
    private string[] updateMovement;
    /// <summary>
    /// True after a human pawn lands on the last rank, while the turn waits for PromotePlayerPawn.
    /// </summary>
    private bool isPromotion;
    /// <summary>
    /// Index of the pawn removed by an en passant capture that IsPlayValidPawn accepted, or 0;
    /// IsPlayerInCheck empties that cell on its trial board.
    /// </summary>
    private sbyte captPassant = 0;

    // Random AI element.
    private int nodeI;
    private int nodeJ;
    private System.Random rdm;
    /// <summary>
    /// Counts GetBestMove calls; EvaluateBoard adds random noise from -50 to 49 while the count is
    /// below 8.
    /// </summary>
    private int numOfRandoms;

    // Idem.
    private sbyte tmpVal;
    private string innerStrPlay;

    // Disambiguation collections and indicators for SAN string.
    private List<sbyte> disambiguationList;
    /// <summary>
    /// Disambiguation tries the file first, then the rank, then the whole origin square, as SAN
    /// does.
    /// </summary>
    private bool isFileUnique;
    private bool isRankUnique;

    // Stomps on isCapturePiece when evaluating.
    private bool isAICapture;
#endregion

    /// <summary>
    /// Whether the last validated play leaves its own king in Check.
    /// </summary>
    /// <returns><c>true</c>, if player in check was ised, <c>false</c> otherwise.</returns>
    public bool IsPlayerInCheck()
    {
        // The move is tried on a clone, leaving the live board untouched.
        auxBoard = (sbyte[])board.Clone();
        auxBoard[playerTo] = auxBoard[playerFrom];
        auxBoard[playerFrom] = (sbyte)setPieces.board;
        // En passant removal.
        if (captPassant != 0)
        {
            auxBoard[captPassant] = 0;
        }
        // The mover's color comes from the sign of the piece now on playerTo, and its own king is
        // found by value, so a king that has just moved is found on playerTo itself.
        return IsCheckMove(ref auxBoard, System.Array.IndexOf(auxBoard, (auxBoard[playerTo] >= 0) ? wKing : bKing));
    }

    /// <summary>
    /// Checks a move written piece-color-from-to, e.g. "pawn-white-e2-e4". The piece name picks a
    /// rule method that sets playIsValid, and a move that passes is then refused if it leaves the
    /// mover's king attacked. No rule method checks that the named piece is the one on the origin
    /// square.
    /// </summary>
    public bool IsPlayValid(string play)
    {
        playIsValid = false;
        validPlay = play.Split('-');
        // Cleared so that an en passant square from an earlier call cannot reach IsPlayerInCheck.
        captPassant = 0;

        // A square becomes an index by writing 10 minus the rank and then the file number as one
        // decimal string: e2 gives "8" and "5", so 85; h8 gives "2" and "8", so 28.
        playerFrom = Convert.ToSByte(((10 - (int)char.GetNumericValue(validPlay[2], 1)).ToString()) + ((validPlay[2][0]) - 96).ToString());
        playerTo = Convert.ToSByte(((10 - (int)char.GetNumericValue(validPlay[3], 1)).ToString()) + ((validPlay[3][0]) - 96).ToString());

        // pType is +1 for white and -1 for black, so board[x] * pType is positive on own pieces,
        // negative on enemy pieces and 0 on empty squares.
        sbyte pType = (sbyte)((validPlay[1].Equals("white")) ? 1 : -1);

        if (validPlay[0].Equals("pawn"))
        {
            IsPlayValidPawn(pType);
        }
        else if (validPlay[0].Equals("knight"))
        {
            IsPlayValidKnight(pType);
        }
        else if (validPlay[0].Equals("bishop"))
        {
            IsPlayValidBishop(pType);
        }
        else if (validPlay[0].Equals("rook"))
        {
            IsPlayValidRook(pType);
        }
        else if (validPlay[0].Equals("queen"))
        {
            IsPlayValidQueen(pType);
        }
        else if (validPlay[0].Equals("king"))
        {
            IsPlayValidKing(pType);
        }

        if (playIsValid)
        {
            // A move that fits its piece's pattern is still refused when the mover's king is
            // attacked afterwards.
            playIsValid = playIsValid && !IsPlayerInCheck();
        }

        return playIsValid;
    }

    /// <summary>
    /// Sets playIsValid only when the index difference equals one of the pawn's four offsets and
    /// the branch for that kind of move agrees.
    /// </summary>
    private void IsPlayValidPawn(sbyte pType)
    {

        validDiff = (sbyte)(playerTo - playerFrom);

        if (pType > 0)
        {
            for (evalIter = 0; evalIter < whitePawnMoves.Length; evalIter++)
            {
                // 2 Step
                if (validDiff == whitePawnMoves[evalIter])
                {
                    // A double step needs a pawn on rank 2 (indices 81 to 88), with both the
                    // square passed and the target empty: 85 (e2) with -20 lands on 65 (e4).
                    if (playerFrom > 80 && validDiff == -20 && board[playerFrom - 10] == 0 && board[playerTo] == 0)
                    {
                        playIsValid = true;
                        break;
                    }
                    // 1 Step
                    else if (validDiff == -10 && board[playerTo] == 0)
                    {
                        playIsValid = true;
                        break;
                    }
                    // Capture
                    else if (validDiff % 10 != 0 && board[playerTo] < 0)
                    {
                        playIsValid = true;
                        break;
                    }
                        // E.P.
                    else if (playerPassant && playerFrom % 50 < 10 && validDiff % 10 != 0 && passantSquare == playerTo + 10 && board[passantSquare] < -10 && board[passantSquare] > -20)
                    {
                        // Kept so that IsPlayerInCheck removes the taken pawn from its trial
                        // board.
                        captPassant = passantSquare;
                        playIsValid = true;
                        break;
                    }
                }
            }
        }
        else
        {
            for (evalIter = 0; evalIter < blackPawnMoves.Length; evalIter++)
            {
                // 2 Step
                if (validDiff == blackPawnMoves[evalIter])
                {
                    // Black mirrors white: a double step starts below index 40 (rank 7), and +20
                    // takes 35 (e7) to 55 (e5).
                    if (playerFrom < 40 && validDiff == 20 && board[playerFrom + 10] == 0 && board[playerTo] == 0)
                    {
                        playIsValid = true;
                        break;
                    }
                    // 1 Step
                    else if (validDiff == 10 && board[playerTo] == 0)
                    {
                        playIsValid = true;
                        break;
                    }
                    // Capture
                    else if (validDiff % 10 != 0 && board[playerTo] > 0)
                    {
                        playIsValid = true;
                        break;
                    }
                        // E.P.
                    else if (playerPassant && playerFrom % 60 < 10 && validDiff % 10 != 0 && passantSquare == playerTo - 10 && board[passantSquare] > 10 && board[passantSquare] < 20)
                    {
                        captPassant = passantSquare;
                        playIsValid = true;
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Valid when the difference is one of the eight jumps and the target is empty or enemy;
    /// playerTo comes from a square name, so no border test is made.
    /// </summary>
    private void IsPlayValidKnight(sbyte pType)
    {
        validDiff = (sbyte)(playerTo - playerFrom);

        for (evalIter = 0; evalIter < knightMoves.Length; evalIter++)
        {
            if (validDiff == knightMoves[evalIter] && board[playerTo] * pType <= 0)
            {
                playIsValid = true;
                break;
            }
        }
    }

    /// <summary>
    /// The first direction whose step divides the difference with the same sign is walked. Any
    /// non-empty cell in between, the border included, ends the check as invalid without trying
    /// other directions. c1 (93) to g5 (57): -36 is a multiple of -9, and 84, 75 and 66 must be
    /// empty.
    /// </summary>
    private void IsPlayValidBishop(sbyte pType)
    {
        validDiff = (sbyte)(playerTo - playerFrom);

        for (evalIter = 0; evalIter < bishopMoves.Length; evalIter++)
        {
            if (validDiff % Math.Abs(bishopMoves[evalIter]) == 0 && validDiff * bishopMoves[evalIter] > 0 && board[playerTo] * pType <= 0)
            {
                for (evalIter2 = playerFrom + bishopMoves[evalIter]; evalIter2 != playerTo; evalIter2 += bishopMoves[evalIter])
                {
                    if (board[evalIter2] != 0)
                    {
                        return;
                    }
                }
                playIsValid = true;
                break;
            }
        }

    }

    private void IsPlayValidRook(sbyte pType)
    {
        validDiff = (sbyte)(playerTo - playerFrom);

        // For differences of 9 or more the loop starts at index 2, so only the ±10 steps are
        // tried; a move along a rank differs by at most 7 and uses ±1. a1 (91) to a4 (61): -30
        // matches -10 and needs 81 and 71 empty.
        for (evalIter = ((Math.Abs(validDiff) >= 9) ? 2 : 0); evalIter < rookMoves.Length; evalIter++)
        {
            if (validDiff % Math.Abs(rookMoves[evalIter]) == 0 && validDiff * rookMoves[evalIter] > 0 && board[playerTo] * pType <= 0)
            {
                for (evalIter2 = playerFrom + rookMoves[evalIter]; evalIter2 != playerTo; evalIter2 += rookMoves[evalIter])
                {
                    if (board[evalIter2] != 0)
                    {
                        return;
                    }
                }
                playIsValid = true;
                break;
            }
        }

    }

    private void IsPlayValidQueen(sbyte pType)
    {
        validDiff = (sbyte)(playerTo - playerFrom);

        // The same scheme over allMoves: differences of 9 or more skip ±1 and try -11, -10, -9,
        // +9, +10 and +11 in that order. d1 (94) to h5 (58): -36 first matches -9 and walks 85, 76
        // and 67.
        for (evalIter = ((Math.Abs(validDiff) >= 9) ? 2 : 0); evalIter < allMoves.Length; evalIter++)
        {
            if (validDiff % Math.Abs(allMoves[evalIter]) == 0 && validDiff * allMoves[evalIter] > 0 && board[playerTo] * pType <= 0)
            {
                for (evalIter2 = playerFrom + allMoves[evalIter]; evalIter2 != playerTo; evalIter2 += allMoves[evalIter])
                {
                    if (board[evalIter2] != 0)
                    {
                        return;
                    }
                }
                playIsValid = true;
                break;
            }
        }

    }

    /// <summary>
    /// Single steps need an empty or enemy target. The ±2 entries are castling: they are allowed by
    /// the flags in wKingCastle or bKingCastle and the empty squares between king and rook, then
    /// tested for check.
    /// </summary>
    private void IsPlayValidKing(sbyte pType)
    {
        validDiff = (sbyte)(playerTo - playerFrom);

        for (evalIter = 0; evalIter < kingMoves.Length; evalIter++)
        {
            if (validDiff == kingMoves[evalIter] && board[playerTo] * pType <= 0 && Math.Abs(kingMoves[evalIter]) != 2)
            {
                playIsValid = true;
                break;
            }
            else if (validDiff == kingMoves[evalIter] && Math.Abs(kingMoves[evalIter]) == 2)
            {
                if (pType > 0)
                {
                    // Queenside needs flag 1 (king unmoved) and flag 0 (a-file rook unmoved), with
                    // 93, 94 and 92 (c1, d1, b1) empty.
                    if (kingMoves[evalIter] == -2 && wKingCastle[1] && wKingCastle[0] && board[playerTo] == 0 && board[playerTo + 1] == 0 && board[playerTo - 1] == 0)
                    {
                        playIsValid = true;
                    }
                    else if (kingMoves[evalIter] == 2 && wKingCastle[1] && wKingCastle[2] && board[playerTo] == 0 && board[playerTo - 1] == 0)
                    {
                        playIsValid = true;
                    }
                }
                else if (pType < 0)
                {
                    if (kingMoves[evalIter] == -2 && bKingCastle[1] && bKingCastle[0] && board[playerTo] == 0 && board[playerTo + 1] == 0 && board[playerTo - 1] == 0)
                    {
                        playIsValid = true;
                    }
                    else if (kingMoves[evalIter] == 2 && bKingCastle[1] && bKingCastle[2] && board[playerTo] == 0 && board[playerTo - 1] == 0)
                    {
                        playIsValid = true;
                    }
                }
                // The king may not castle out of check or across an attacked square.
                if (playIsValid)
                {
                    // Only the square the king crosses (d1 or f1) is tried here; the landing
                    // square is tested afterwards by IsPlayerInCheck in IsPlayValid.
                    auxBoard = (sbyte[])board.Clone();
                    auxBoard[playerFrom + validDiff / 2] = auxBoard[playerFrom];
                    auxBoard[playerFrom] = (sbyte)setPieces.board;
                    playIsValid = !IsCheckMove(ref board, playerFrom) && !IsCheckMove(ref auxBoard, playerFrom + validDiff / 2);
                }
                // The ±2 entry that matches ends the loop, whether or not castling was allowed.
                break;
            }
        }
    }

    /// <summary>
    /// Whether the square SQ at string as ALG-style #NumLetter belongs to the player in turn.
    /// </summary>
    /// <returns><c>true</c>, if square valid was ised, <c>false</c> otherwise.</returns>
    /// <param name="sq">#XX algebraic notated squares.</param>
    public bool IsSquareValid(string sq)
    {
        // Only the exact turn strings "white" and "black" match, so while gameTurn holds a
        // computer form this returns false for every square.
        tmpVal = Convert.ToSByte(((10 - (int)char.GetNumericValue(sq, 1)).ToString()) + ((sq[0]) - 96).ToString());
        if ((board[tmpVal] > 0 && gameTurn.Equals("white")) || (board[tmpVal] < 0 && gameTurn.Equals("black")))
        {
            return true;
        } 
        else 
        {
            return false;
        }
    }

    /// <summary>
    /// Whether the destination dest is valid to the player SQFROM.
    /// </summary>
    /// <returns><c>true</c>, if destination valid was ised, <c>false</c> otherwise.</returns>
    /// <param name="sqFrom">#XX algebraic notated squares.</param>
    /// <param name="sqTo">#XX algebraic notated squares.</param>
    public bool IsDestinationValid(string sqFrom, string sqTo)
    {
        tmpVal = Convert.ToSByte(((10 - (int)char.GetNumericValue(sqTo, 1)).ToString()) + ((sqTo[0]) - 96).ToString());
        // A target holding a piece of the side in turn is refused before any rule is consulted.
        if ((board[tmpVal] > 0 && gameTurn.Equals("white")) || (board[tmpVal] < 0 && gameTurn.Equals("black")))
        {
            return false;
        }

        tmpVal = Convert.ToSByte(((10 - (int)char.GetNumericValue(sqFrom, 1)).ToString()) + ((sqFrom[0]) - 96).ToString());
        // The origin's value picks the piece name by the ranges used throughout: under 20 pawn,
        // under 30 knight, under 40 bishop, under 50 rook, under 90 queen, otherwise king.
        if (Math.Abs(board[tmpVal]) < 20)
        {
            innerStrPlay = "pawn-";
        }
        else if (Math.Abs(board[tmpVal]) < 30)
        {
            innerStrPlay = "knight-";
        }
        else if (Math.Abs(board[tmpVal]) < 40)
        {
            innerStrPlay = "bishop-";
        }
        else if (Math.Abs(board[tmpVal]) < 50)
        {
            innerStrPlay = "rook-";
        }
        else if (Math.Abs(board[tmpVal]) < 90)
        {
            innerStrPlay = "queen-";
        }
        else
        {
            innerStrPlay = "king-";
        }

        // A value of 0 or below is written as black.
        innerStrPlay += (board[tmpVal] <= 0) ? "black-" : "white-";
        innerStrPlay = innerStrPlay + sqFrom + "-" + sqTo;

        // Builds a string such as "knight-white-g1-f3" for IsPlayValid, which also sets playerFrom
        // and playerTo.
        return IsPlayValid(innerStrPlay);

    }

    public ChessClassicEngine()
    {
        // Field initialisers give the starting board and castling rights; InitMe sets the turn,
        // counters and flags.
        InitMe();
    }

    /// <summary>
    /// The 1D array defining the chess board.
    /// </summary>
    /// <returns>8x8 board with its coordinates.</returns>
    public sbyte[] Board
    {
        get
        {
            // Returns the live array itself, so writes through it change the engine's position.
            return board;
        }
    }

    /// <summary>
    /// Check if game is over.
    /// </summary>
    /// <returns><c>true</c>, if the game is finished, <c>false</c> otherwise.</returns>
    public bool IsFinished
    {
        get
        {
            return isFinished;
        }
        set
        {
            isFinished = value;
        }
    }

    /// <summary>
    /// True when the computer's last chosen move was a castle, as set by GetMoveToPlay.
    /// </summary>
    public bool IsCastle
    {
        get
        {
            return isCastle;
        }
    }

    public bool PlayerCheck
    {
        get
        {
            return playerCheck;
        }
        // Setting either this or InCheck writes both inCheck and playerCheck. When the value is
        // true, checkedSquare is pointed at the king of the side not in turn: the black king while
        // gameTurn contains "hite".
        set
        {
            inCheck = value;
            playerCheck = value;
            if (inCheck)
            {
                if (gameTurn.Contains("hite"))
                {
                    GetKingPosition(System.Array.IndexOf(board, bKing));
                    checkedSquare = kingPosition;
                }
                else
                {
                    GetKingPosition(System.Array.IndexOf(board, wKing));
                    checkedSquare = kingPosition;
                }
            }
        }
    }

    public bool InCheck
    {
        get
        {
            return inCheck;
        }
        // Same behaviour as the PlayerCheck setter.
        set
        {
            inCheck = value;
            playerCheck = value;
            if (inCheck)
            {
                if (gameTurn.Contains("hite"))
                {
                    GetKingPosition(System.Array.IndexOf(board, bKing));
                    checkedSquare = kingPosition;
                }
                else
                {
                    GetKingPosition(System.Array.IndexOf(board, wKing));
                    checkedSquare = kingPosition;
                }
            }
        }
    }

    public bool PlayerPassant
    {
        get
        {
            return playerPassant;
        }
        set
        {
            playerPassant = value;
        }
    }

    public bool IsStaleMate
    {
        // isStaleMate is computed as having no legal move while not in check, or IsDraw.
        get
        {
            return isStaleMate;
        }
    }

    public bool Defeated
    {
        get
        {
            return defeated;
        }
        set
        {
            defeated = value;
        }
    }

    public void SetFinished(bool finished)
    {
        isFinished = finished;
        // Besides setting the flag, this aborts evalThread.
        evalThread.Abort();
    }

    public bool IsDraw()
    {
        // idleMoveCounter counts single moves by either side since the last capture or pawn move,
        // so the draw comes after 50 of them.
        return idleMoveCounter >= 50;
    }

    public int IdleMoveCounter
    {
        get
        {
            return idleMoveCounter;
        }

        set
        {
            idleMoveCounter = value;
        }
    }

    // Helpers:
    public bool CanMoveInHistory()
    {
        // True only when the history strings left by UndoHistoricMove or RedoHistoricMove are all
        // empty; restorePawnPiece is not tested.
        return historyMove.Equals(string.Empty) && historyCastleMove.Equals(string.Empty) && restorePiece.Equals(string.Empty);
    }

    /// <summary>
    /// Restores the starting array and all castling rights; InitMe then resets the turn, counters
    /// and flags but keeps myColor.
    /// </summary>
    public void Restart()
    {
        // The chessboard in a 1D array.
        board = new sbyte[]{
                            99,  99,  99,  99,  99,  99,  99,  99,  99,  99, 
                            99,  99,  99,  99,  99,  99,  99,  99,  99,  99, 
                            99, -41, -21, -31, -80, -90, -32, -22, -42,  99, 
                            99, -11, -12, -13, -14, -15, -16, -17, -18,  99, 
                            99,   0,   0,   0,   0,   0,   0,   0,   0,  99, 
                            99,   0,   0,   0,   0,   0,   0,   0,   0,  99, 
                            99,   0,   0,   0,   0,   0,   0,   0,   0,  99, 
                            99,   0,   0,   0,   0,   0,   0,   0,   0,  99, 
                            99,  11,  12,  13,  14,  15,  16,  17,  18,  99, 
                            99,  41,  21,  31,  80,  90,  32,  22,  42,  99, 
                            99,  99,  99,  99,  99,  99,  99,  99,  99,  99, 
                            99,  99,  99,  99,  99,  99,  99,  99,  99,  99 
                         };

        // Check for uncompleted white castling.
        wKingCastle = new bool[] { true, true, true };
        // Check for uncompleted black castling.
        bKingCastle = new bool[] { true, true, true };

        InitMe();
    }

    private void InitMe()
    {
        // A fresh Random for each game, and numOfRandoms back at 0 gives the next seven searches
        // their evaluation noise.
        rdm = new System.Random();
        numOfRandoms = 0;

        ClearMyMove();
        captureData = string.Empty;
        gameTurn = "white";
        // White moves first; gameTurn takes the computer form when the computer plays white.
        if (myColor.Equals("computerWhite"))
        {
            gameTurn = "computerWhite";
        }
        internalTreeDepth = 0;
        idleMoveCounter = 0;
        // true here means that no background job is running.
        isFinished = true;
        promotionID = 9;
        defeated = false;
        inCheck = false;
        playerCheck = false;
        isStaleMate = false;
        // Piece tracking of each king.
        bKing = -90;
        wKing = 90;
        // Info that remembers positions for passant sqPassant play and evaluation.
        passantSquare = 0;
        playerFrom = 0;
        playerTo = 0;
        playerPassant = false;
        isToSurrender = false;
        checkForCheck = false;
        isToSend = false;
        checkedSquare = String.Empty;
        iPromote = String.Empty;
        gameMove = null;

        historyMove = String.Empty;
        historyCastleMove = String.Empty;
        restorePiece = String.Empty;

        sanMove = string.Empty;
    }

    /// <summary>
    /// Unlike the PlayerCheck setter, this points checkedSquare at the king of the side in turn:
    /// the white king while gameTurn contains "hite".
    /// </summary>
    public void CheckCheckState()
    {
        if (inCheck || playerCheck)
        {
            if (gameTurn.Contains("hite"))
            {
                GetKingPosition(System.Array.IndexOf(board, wKing));
                checkedSquare = kingPosition;
            }
            else
            {
                GetKingPosition(System.Array.IndexOf(board, bKing));
                checkedSquare = kingPosition;
            }
        }
    }

    /// <summary>
    /// Pieces the move.
    /// </summary>
    /// <param name="strFrom">The square your piece is leaving#XX algebraic notated square.</param>
    /// <param name="strTo">The square your piece is going to#XX algebraic notated square.</param>
    public void PutMove(string strFrom, string strTo, string strPromotion, bool wasSent)
    {
        ClearMyMove();
        
        isToSend = !wasSent;

        // The promotion choice is only stored here; the new piece is placed later by
        // PromotePlayerPawn.
        if (strPromotion != null)
        {
            iPromote = strPromotion;
        }

        // A1 - H8
        playerFrom = Convert.ToSByte(((10 - (int)char.GetNumericValue(strFrom, 1)).ToString()) + ((strFrom[0]) - 96).ToString());
        // An empty origin leaves the engine finished and starts nothing.
        if (board[playerFrom] == 0)
        {
            isFinished = true;
            return;
        }
        moveFrom = strFrom;
        moveTo = strTo;
        
        isFinished = false;
        
        // Only one background job runs at a time: the previous thread is aborted before
        // UpdateMoveInternal starts on "from-to", e.g. "e2-e4".
        if (evalThread != null)
        {
            evalThread.Abort();
        }

        evalThread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(UpdateMoveInternal));
        evalThread.Start(strFrom + "-" + strTo);
    }

    /// <summary>
    /// Updates the move with a string that notes the move.
    /// </summary>
    /// <param name="playerMove">format is pieceName-Square-Square, in 2D 8x8.</param>
    public void UpdateMove(string playerMove)
    {
        // UpdateMoveInternal reads the first two dash-separated parts of playerMove as origin and
        // target squares; nothing is checked before the thread starts.
        ClearMyMove();
        isFinished = false;

        if (evalThread != null)
        {
            evalThread.Abort();
        }

        evalThread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(UpdateMoveInternal));
        evalThread.Start(playerMove);        
    }

    /// <summary>
    /// Updates the move internally with the same string that notes the move.
    /// Does all game turns for both computer and player inside computer
    /// and given player move to the AI. Uses a tree method.
    /// </summary>
    /// <param name="playerMove">format is pieceName-Square-Square, in 2D 8x8.</param>
    public void UpdateMoveInternal(object playerMove)
    {
        // Applies a human move to the live board and builds its SAN and gameMove entries. It then
        // lists the other side's replies to decide check, mate or stalemate, and passes the turn
        // unless a pawn waits for promotion. Runs on evalThread and sets isFinished last.
        disambiguationList = new List<sbyte>();

        // gameMove slots: 0 piece letter, 1 and 2 the squares, 3 captured piece letter or "n", 4
        // en passant, 5 check, 6 mate, 7 stalemate or draw, 8 promotion pending, 9 move complete;
        // the flags hold "y" or "n".
        gameMove = new string[10];
        captureData = string.Empty;
        isPromotion = false;
        checkedSquare = String.Empty;
        internalTreeDepth = 4; // Default for human players.

        // A5-A4
        updateMovement = playerMove.ToString().Split('-');
        // determining positions in 2D board for the human player. -Player initiating the move-.
        playerFrom = Convert.ToSByte(((10 - (int)char.GetNumericValue(updateMovement[0], 1)).ToString()) + ((updateMovement[0][0]) - 96).ToString());
        // An empty origin ends the job at once with isFinished set.
        if (board[playerFrom] == 0)
        {
            isFinished = true;
            return;
        }

        playerTo = Convert.ToSByte(((10 - (int)char.GetNumericValue(updateMovement[1], 1)).ToString()) + ((updateMovement[1][0]) - 96).ToString());

        // Find additional information for the move.
        gameMove[0] = GetPieceInitial(board[playerFrom]);

        // SAN generation
        sanMove = gameMove[0];

        gameMove[1] = updateMovement[0];
        gameMove[2] = updateMovement[1];

        // With no side set, myColor becomes the side opposite the mover, so the level-1 generation
        // below, which takes the non-mine pieces, lists the mover's own moves.
        if (myColor.Equals(string.Empty))
        {
            myColor = ((board[playerFrom] <= 0)) ? "computerWhite" : "computerBlack";
        }

        // A root with MoveFrom and MoveTo at 0 replays nothing, so its children are moves from the
        // live board.
        rootNode = new TreeNode();
        rootNode.IsCheckNode = inCheck;
        rootNode.MoveTo = 0;
        rootNode.MoveFrom = 0;
        GenerateMoveBranchesFromLevel(1, false, rootNode);

        // Another piece of the same kind, compared by value / 10 (knights 21 and a promoted 29
        // both give 2), that can reach the same target means the SAN needs a disambiguator.
        for (nodeI = 0; nodeI < rootNode.Children.Count; nodeI++)
        {
            if (rootNode.Children[nodeI].MoveTo == playerTo)
            {
                if (rootNode.Children[nodeI].MoveFrom != playerFrom)
                {
                    if (Math.Abs(board[rootNode.Children[nodeI].MoveFrom]) / 10 == Math.Abs(board[playerFrom]) / 10)
                    {
                        disambiguationList.Add(rootNode.Children[nodeI].MoveFrom);
                    }
                }
            }
        }

        if (disambiguationList.Count > 0)
        {
            // Rooks on a1 (91) and h1 (98) that both reach d1 differ in file, so the SAN becomes
            // "Rad1". Rooks on a1 and a5 that reach a3 share the file but not the rank, giving
            // "R1a3".
            isFileUnique = true;
            for (nodeI = 0; nodeI < disambiguationList.Count; nodeI++)
            {
                if (playerFrom % 10 == disambiguationList[nodeI] % 10)
                {
                    isFileUnique = false;
                    break;
                }
            }

            if (isFileUnique)
            {
                sanMove += updateMovement[0][0].ToString();
            }
            else
            {
                isRankUnique = true;
                for (nodeI = 0; nodeI < disambiguationList.Count; nodeI++)
                {
                    if (playerFrom / 10 == disambiguationList[nodeI] / 10)
                    {
                        isRankUnique = false;
                        break;
                    }
                }

                if (isRankUnique)
                {
                    sanMove += updateMovement[0][1].ToString();
                }
                else
                {
                    sanMove += updateMovement[0];
                }
            }
        }

        // For two players myColor is emptied here, which selects the branch further down that
        // evaluates the position and counts replies.
        if (!isAgainstComputer)
        {
            myColor = string.Empty;
        }

        // Castling rights: flag 0 is the a-file rook, 1 the king and 2 the h-file rook of each
        // side; a move leaving a1, e1, h1, a8, e8 or h8 clears the matching flag.
        if (playerFrom == 91)
        {
            wKingCastle[0] = false;
        }
        else if (playerFrom == 95)
        {
            wKingCastle[1] = false;
        }
        else if (playerFrom == 98)
        {
            wKingCastle[2] = false;
        }
        else if (playerFrom == 21)
        {
            bKingCastle[0] = false;
        }
        else if (playerFrom == 25)
        {
            bKingCastle[1] = false;
        }
        else if (playerFrom == 28)
        {
            bKingCastle[2] = false;
        }

        // Counts this move toward the draw limit; a capture or a pawn move sets it back to 0
        // below.
        idleMoveCounter++;
        // Take piece.
        if (board[playerTo] != 0)
        {
            WriteCapturedPiece(board[playerTo], playerTo);
            idleMoveCounter = 0;
            gameMove[3] = GetPieceInitial(board[playerTo]);
            if (sanMove[0] == 'P')
            {
                sanMove = updateMovement[0][0].ToString() + "x";
            }
            else
            {
                sanMove += "x";
            }
        }
        else
        {
            gameMove[3] = "n";
        }
        sanMove += updateMovement[1];

        // The move reaches the live board only here, after SAN and capture data have read the old
        // position.
        board[playerTo] = board[playerFrom];
        board[playerFrom] = 0;
        if (board[playerTo] != 0 && Math.Abs(board[playerTo]) < 20)
        {
            idleMoveCounter = 0;
        }

        // A king moving two files from e1 or e8 castles: the rook is moved beside it and the SAN
        // becomes O-O or O-O-O. The wKing test reads the king, which has already been moved to
        // playerTo.
        if (playerFrom == 95 && playerTo == 93 && board[playerTo] == wKing)
        {
            castleFrom = "a1";
            castleTo = "d1";
            board[94] = board[91];
            board[91] = (sbyte)setPieces.board;
            sanMove = "O-O-O";
        }
        else if (playerFrom == 95 && playerTo == 97 && board[playerTo] == wKing)
        {
            castleFrom = "h1";
            castleTo = "f1";
            board[96] = board[98];
            board[98] = (sbyte)setPieces.board;
            sanMove = "O-O";
        }
        // Black castling is tested the same way, from e8 (25) toward c8 (23) or g8 (27).
        if (playerFrom == 25 && playerTo == 23 && board[playerTo] == bKing)
        {
            castleFrom = "a8";
            castleTo = "d8";
            board[24] = board[21];
            board[21] = (sbyte)setPieces.board;
            sanMove = "O-O-O";
        }
        else if (playerFrom == 25 && playerTo == 27 && board[playerTo] == bKing)
        {
            castleFrom = "h8";
            castleTo = "f8";
            board[26] = board[28];
            board[28] = (sbyte)setPieces.board;
            sanMove = "O-O";
        }

        // After an enemy double step, a white pawn landing directly above passantSquare, or a
        // black pawn directly below it, removes that pawn. After black d7-d5 (to 54), white e5xd6
        // lands on 44 and 54 is emptied.
        if (playerPassant)
        {
            if (board[playerTo] > 10 && board[playerTo] < 20 && passantSquare == playerTo + 10 && board[passantSquare] < -10 && board[passantSquare] > -20)
            {
                WriteCapturedPiece(board[passantSquare], passantSquare);
                idleMoveCounter = 0;
                board[passantSquare] = (sbyte)setPieces.board;
                gameMove[4] = "y";
                gameMove[3] = "P";
                sanMove = updateMovement[0][0].ToString() + "x" + updateMovement[1];
            }
            else if (board[playerTo] < -10 && board[playerTo] > -20 && passantSquare == playerTo - 10 && board[passantSquare] > 10 && board[passantSquare] < 20)
            {
                WriteCapturedPiece(board[passantSquare], passantSquare);
                idleMoveCounter = 0;
                board[passantSquare] = (sbyte)setPieces.board;
                gameMove[4] = "y";
                gameMove[3] = "P";
                sanMove = updateMovement[0][0].ToString() + "x" + updateMovement[1];
            } else {
                gameMove[4] = "n";
            }
        }
        else
        {
            gameMove[4] = "n";
        }

        // Check for sqPassant eligibility.
        playerPassant = (Math.Abs(playerTo - playerFrom) == 20 && (
	                                                              (board[playerTo] > 10 
	                                                               && board[playerTo] < 20 
	                                                               && playerTo % 60 < 10) 
                                                                  || (
                                                                     board[playerTo] < -10 
                                                                  && board[playerTo] > -20 
                                                                  && playerTo % 50 < 10)));
        if (playerPassant)
        {
            passantSquare = playerTo;
        }
        else
        {
            passantSquare = 0;
        }

        // A black mover can only have checked the white king, and a white mover the black king.
        if (board[playerTo] < 0)
        {
            inCheck = IsCheckMove(ref board, System.Array.IndexOf(board, wKing));
        }
        else
        {
            inCheck = IsCheckMove(ref board, System.Array.IndexOf(board, bKing));
        }

        // Against the computer, myColor names the computer, so generating with isMyTurn true lists
        // the computer's replies; having none means mate when in check and stalemate when not.
        if (myColor != string.Empty)
        {
            if (inCheck)
            {
                if (board[playerTo] < 0)
                {
                    GetKingPosition(System.Array.IndexOf(board, wKing));
                }
                else
                {
                    GetKingPosition(System.Array.IndexOf(board, bKing));
                }
                checkedSquare = kingPosition;
            }

            // Slots 5 and 6 report check and mate for the side that must reply.
            gameMove[5] = (!inCheck) ? "n" : "y";
            rootNode = new TreeNode();
            rootNode.IsCheckNode = inCheck;
            rootNode.MoveTo = 0;
            rootNode.MoveFrom = 0;
            // A reply may take en passant the pawn that has just made a double step.
            rootNode.SqPassant = passantSquare;
            GenerateMoveBranchesFromLevel(1, true, rootNode);

            if (rootNode.Children.Count == 0)
            {
                defeated = true;
            }
            gameMove[6] = (!inCheck || !defeated) ? "n" : "y";
        }

        // Both are reset here; the two-player branch below sets them again.
        playerCheck = false;
        possibleMoves = 0;
        // Computer time!
        if (myColor == string.Empty)
        {
            playerCheck = inCheck;
            boardScore = 0;
            isToSurrender = false;
            // Makes level-2 generation record, on each child, whether that move attacks the other
            // king.
            checkForCheck = true;

            // Smallest reply count seen three plies ahead; because it starts at 10, it only sets
            // isToSurrender if a count under 3 is found.
            int tmpPossIsSurrender = 10;

            // myColor is set to the mover, so the generation below lists the replies.
            myColor = (board[playerTo] < 0) ? "computerBlack" : "computerWhite";
            if (inCheck)
            {
                if (board[playerTo] < 0)
                {
                    GetKingPosition(System.Array.IndexOf(board, wKing));
                }
                else
                {
                    GetKingPosition(System.Array.IndexOf(board, bKing));
                }
                checkedSquare = kingPosition;
            }

            gameMove[5] = (!inCheck) ? "n" : "y";
            rootNode = new TreeNode();
            rootNode.IsCheckNode = inCheck;
            rootNode.MoveTo = 0;
            rootNode.MoveFrom = 0;
            rootNode.SqPassant = passantSquare;
            GenerateMoveBranchesFromLevel(1, false, rootNode);

            if (rootNode.Children.Count == 0)
            {
                defeated = true;
            }
            else
            {
                possibleMoves = rootNode.Children.Count;
                // With 3 or fewer replies, the tree grows two more plies: for every reply, every
                // answer of the mover, and the number of replies after that, keeping the minimum.
                // Children are cleared after counting.
                if (possibleMoves <= 3)
                {
                    // Surrender Check
                    for (nodeI = 0; nodeI < rootNode.Children.Count; nodeI++)
                    {
                        GenerateMoveBranchesFromLevel(2, true, rootNode.Children[nodeI]);
                        for (nodeJ = 0; nodeJ < rootNode.Children[nodeI].Children.Count; nodeJ++)
                        {
                            GenerateMoveBranchesFromLevel(3, false, rootNode.Children[nodeI].Children[nodeJ]);
                            if (tmpPossIsSurrender > rootNode.Children[nodeI].Children[nodeJ].Children.Count)
                            {
                                tmpPossIsSurrender = rootNode.Children[nodeI].Children[nodeJ].Children.Count;
                            }
                            rootNode.Children[nodeI].Children[nodeJ].Children.Clear();
                        }
                        rootNode.Children[nodeI].Children.Clear();
                    }
                }

                rootNode.Children.Clear();
                // Scored from the mover's side, since myColor is the mover's color here, and with
                // EvaluateBoard's noise while numOfRandoms is under 8. GetBoardEvaluation replaces
                // rootNode with a new empty node.
                boardScore = GetBoardEvaluation();

                isToSurrender = tmpPossIsSurrender < 3;

                defeated = false;
            }
            gameMove[6] = (!inCheck || !defeated) ? "n" : "y";
            checkForCheck = false;
            myColor = string.Empty;
        }

        isStaleMate = (defeated && !inCheck) || IsDraw();
        gameMove[7] = (!isStaleMate) ? "n" : "y";

        if (!isStaleMate && !defeated)
        {
            isPromotion = Math.Abs(board[playerTo]) < 20 && (playerTo > 90 || playerTo < 30);
            if (!isPromotion)
            {
                if (gameTurn.Contains("hite"))
                {
                    if (myColor.Equals(string.Empty))
                    {
                        gameTurn = "black";
                    }
                    else
                    {
                        gameTurn = (gameTurn.Contains("computer")) ? "black" : "computerBlack";
                    }
                }
                else if (gameTurn.Contains("lack"))
                {
                    if (myColor.Equals(string.Empty))
                    {
                        gameTurn = "white";
                    }
                    else
                    {
                        gameTurn = (gameTurn.Contains("computer")) ? "white" : "computerWhite";
                    }
                }
            }
        }

        gameMove[8] = (!isPromotion) ? "n" : "y";
        gameMove[9] = (!isPromotion) ? "y" : "n";

        rootNode = null;
        isFinished = true;
    }

    /// <summary>
    /// Promotes a player's pawn.
    /// </summary>
    /// <param name="promotion">4 char string containing <b>moveFrom</b> and <b>moveTo</b> as
    /// <pieceName>-<square_symCol_Num#10XX>-<square_symCol_Num#10XX> where square are the source and target
    /// squares in algebraic notation.
    /// </param>
    public void PromotePlayerPawn(string promotion)
    {
        ClearMyMove();
        isFinished = false;
        if (evalThread != null)
        {
            evalThread.Abort();
        }
        evalThread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(PromotePlayerPawnInternal));
        // Updates the board from the player's choice of new piece for a new one resulted from
        // an eligible pawn.
        evalThread.Start(promotion);
    }

    /// <summary>
    /// Promotes a player's pawn without blocking the execution.
    /// </summary>
    /// <param name="promotion">4 char string containing <b>moveFrom</b> and <b>moveTo</b> as
    /// <pieceName>-<square_symCol_Num#10XX>-<square_symCol_Num#10XX> where square are the source and target
    /// squares in Algebraic notation.
    /// </param>
    public void PromotePlayerPawnInternal(object promotion)
    {
        updateMovement = promotion.ToString().Split('-');
        internalTreeDepth = 4; // Default for human players.

        sbyte promoteAt = Convert.ToSByte(((10 - (int)char.GetNumericValue(updateMovement[0], 1)).ToString()) + ((updateMovement[0][0]) - 96).ToString());
        sbyte pieceToPromote = 0;
        if (updateMovement[1] == "queen")
        {
            gameMove[8] = "Q";
            if (board[promoteAt] > 0)
            {
                pieceToPromote = (sbyte)(80 + promotionID--);
            }
            else
            {
                pieceToPromote = (sbyte)(-80 - promotionID--);
            }
        }
        else if (updateMovement[1] == "knight")
        {
            gameMove[8] = "N";
            if (board[promoteAt] > 0)
            {
                pieceToPromote = (sbyte)(20 + promotionID--);
            }
            else
            {
                pieceToPromote = (sbyte)(-20 - promotionID--);
            }
        }
        else if (updateMovement[1] == "bishop")
        {
            gameMove[8] = "B";
            if (board[promoteAt] > 0)
            {
                pieceToPromote = (sbyte)(30 + promotionID--);
            }
            else
            {
                pieceToPromote = (sbyte)(-30 - promotionID--);
            }
        }
        else
        {
            gameMove[8] = "R";
            if (board[promoteAt] > 0)
            {
                pieceToPromote = (sbyte)(40 + promotionID--);
            }
            else
            {
                pieceToPromote = (sbyte)(-40 - promotionID--);
            }
        }
        board[promoteAt] = pieceToPromote;
        inCheck = IsCheckMove(ref board, System.Array.IndexOf(board, (pieceToPromote >= 0) ? bKing : wKing));

        if (myColor != string.Empty)
        {
            if (inCheck)
            {
                if (pieceToPromote < 0)
                {
                    GetKingPosition(System.Array.IndexOf(board, wKing));
                }
                else
                {
                    GetKingPosition(System.Array.IndexOf(board, bKing));
                }
                checkedSquare = kingPosition;
            }

            gameMove[5] = (!inCheck) ? "n" : "y";
            rootNode = new TreeNode();
            rootNode.IsCheckNode = inCheck;
            rootNode.MoveTo = 0;
            rootNode.MoveFrom = 0;
            GenerateMoveBranchesFromLevel(1, true, rootNode);
            defeated = false;

            if (rootNode.Children.Count == 0)
            {
                defeated = true;
            }
            gameMove[6] = (!inCheck || !defeated) ? "n" : "y";
        }

        playerCheck = false;
        possibleMoves = 0;
        // Computer time!
        if (myColor == string.Empty)
        {
            playerCheck = inCheck;
            isToSurrender = false;
            checkForCheck = true;

            int tmpPossIsSurrender = 10;

            myColor = (board[promoteAt] < 0) ? "computerBlack" : "computerWhite";
            if (inCheck)
            {
                if (board[promoteAt] < 0)
                {
                    GetKingPosition(System.Array.IndexOf(board, wKing));
                }
                else
                {
                    GetKingPosition(System.Array.IndexOf(board, bKing));
                }
                checkedSquare = kingPosition;
            }

            gameMove[5] = (!inCheck) ? "n" : "y";
            rootNode = new TreeNode();
            rootNode.IsCheckNode = inCheck;
            rootNode.MoveTo = 0;
            rootNode.MoveFrom = 0;
            GenerateMoveBranchesFromLevel(1, false, rootNode);

            if (rootNode.Children.Count == 0)
            {
                defeated = true;
            }
            else
            {
                possibleMoves = rootNode.Children.Count;
                if (possibleMoves <= 3)
                {
                    // Surrender Check
                    for (nodeI = 0; nodeI < rootNode.Children.Count; nodeI++)
                    {
                        GenerateMoveBranchesFromLevel(2, true, rootNode.Children[nodeI]);
                        for (nodeJ = 0; nodeJ < rootNode.Children[nodeI].Children.Count; nodeJ++)
                        {
                            GenerateMoveBranchesFromLevel(3, false, rootNode.Children[nodeI].Children[nodeJ]);
                            if (tmpPossIsSurrender > rootNode.Children[nodeI].Children[nodeJ].Children.Count)
                            {
                                tmpPossIsSurrender = rootNode.Children[nodeI].Children[nodeJ].Children.Count;
                            }
                            rootNode.Children[nodeI].Children[nodeJ].Children.Clear();
                        }
                        rootNode.Children[nodeI].Children.Clear();
                    }
                }

                rootNode.Children.Clear();
                boardScore = GetBoardEvaluation();

                isToSurrender = tmpPossIsSurrender < 3;
            }
            gameMove[6] = (!inCheck || !defeated) ? "n" : "y";
            checkForCheck = false;
            myColor = string.Empty;
        }

        isStaleMate = (defeated && !inCheck) || IsDraw();
        gameMove[7] = (!isStaleMate) ? "n" : "y";
        
        if (!isStaleMate && !defeated && gameTurn.Equals(myColor))
        {
            GetBestMove();
        }
        else
        {
            isFinished = true;
        }

        gameMove[9] = "y";
        rootNode = null;

        
        if (!isStaleMate && !defeated)
        {
            isPromotion = Math.Abs(board[playerTo]) < 20 && (playerTo > 90 || playerTo < 30);
            if (!isPromotion)
            {
                if (gameTurn.Contains("hite"))
                {
                    if (myColor.Equals(string.Empty))
                    {
                        gameTurn = "black";
                    }
                    else
                    {
                        gameTurn = (gameTurn.Contains("computer")) ? "black" : "computerBlack";
                    }
                }
                else if (gameTurn.Contains("lack"))
                {
                    if (myColor.Equals(string.Empty))
                    {
                        gameTurn = "white";
                    }
                    else
                    {
                        gameTurn = (gameTurn.Contains("computer")) ? "white" : "computerWhite";
                    }
                }
            }
        }
        
        
        isFinished = true;
    }

	/// <summary>
	/// Starts the AI calculation of moves asynchronously.
	/// </summary>
	/// <returns><c>true</c>, if the move calculation started properly, <c>false</c> otherwise.</returns>
    public bool CalculateMyMove()
    {
        internalTreeDepth = treeDepth;
        isFinished = false;
        if (evalThread != null)
        {
            evalThread.Abort();
        }
        evalThread = new System.Threading.Thread(new System.Threading.ThreadStart(GetBestMove));
        evalThread.Start();

        return true;
    }

    /// <summary>
    /// Gets the best move.
    /// Finds the most valuable node to determine the best move at a given depth.
    /// Uses an AlphaBeta evaluator.
    /// </summary>
    private void GetBestMove()
    {
        numOfRandoms++;

        disambiguationList = new List<sbyte>();
        int alpha = -1000000;
        int beta = 1000000;

        iPromote = String.Empty;
        rootNode = new TreeNode(null, 0, 0, 0, passantSquare, false, inCheck);

        bestPlay = AlphaBeta(alpha, beta, 1, false, rootNode);
        if (!defeated)
        {
            TreeNode tmpNode = null;

            foreach (TreeNode theNode in rootNode.Children)
            {
                if (theNode.NodeValue == bestPlay)
                {
                    tmpNode = theNode;
                    break;
                }
            }

            if (tmpNode == null)
            {
                tmpNode = rootNode.Children[rdm.Next(0, rootNode.Children.Count)];
            }

            if (tmpNode != null)
            {
                idleMoveCounter++;
                checkedSquare = String.Empty;
                myGameMove = new string[10];
                if (board[tmpNode.MoveTo] != 0)
                {
                    WriteCapturedPiece(board[tmpNode.MoveTo], tmpNode.MoveTo);
                    idleMoveCounter = 0;
                    myGameMove[3] = GetPieceInitial(board[tmpNode.MoveTo]);
                }
                else
                {
                    myGameMove[3] = "n";
                }

                // AI's Move information
                GetMoveToPlay(tmpNode.MoveFrom, tmpNode.MoveTo, tmpNode.CastleFrom, tmpNode.CastleTo);

                // AI's Move information
                myGameMove[0] = GetPieceInitial(board[tmpNode.MoveFrom]);
                // SAN generation
                sanMove = myGameMove[0];

                myGameMove[1] = moveFrom;
                myGameMove[2] = moveTo;
                myGameMove[4] = "n";

                for (nodeI = 0; nodeI < rootNode.Children.Count; nodeI++)
                {
                    if (rootNode.Children[nodeI].MoveTo == tmpNode.MoveTo)
                    {
                        if (rootNode.Children[nodeI].MoveFrom != tmpNode.MoveFrom)
                        {
                            if (Math.Abs(board[rootNode.Children[nodeI].MoveFrom]) / 10 == Math.Abs(board[tmpNode.MoveFrom]) / 10)
                            {
                                disambiguationList.Add(rootNode.Children[nodeI].MoveFrom);
                            }
                        }
                    }
                }

                if (disambiguationList.Count > 0)
                {
                    isFileUnique = true;
                	for (nodeI = 0; nodeI < disambiguationList.Count; nodeI++)
                    {
                        if (tmpNode.MoveFrom % 10 == disambiguationList[nodeI] % 10)
                        {
                            isFileUnique = false;
                            break;
                        }
                    }

                    if (isFileUnique)
                    {
                    	sanMove += moveFrom[0].ToString();
                    }
                    else
                    {
						isRankUnique = true;
                        for (nodeI = 0; nodeI < disambiguationList.Count; nodeI++)
                        {
                            if (tmpNode.MoveFrom / 10 == disambiguationList[nodeI] / 10)
                            {
                                isRankUnique = false;
                                break;
                            }
                        }

                        if (isRankUnique)
                        {
                            sanMove += moveFrom[1].ToString();
                        }
                        else
                        {
                            sanMove += moveFrom;
                        }
                    }
                }

                if (myGameMove[3] != "n")
                {
                    // A pawn capture in SAN uses the origin file instead of a piece letter.
                    if (sanMove[0] == 'P')
                    {
                        sanMove = moveFrom[0].ToString() + "x";
                    }
                    else
                    {
                        sanMove += "x";
                    }
                }
                sanMove += moveTo;
                // Castling is written as such; the long side's rook starts on the a file.
                if (isCastle)
                {
                    sanMove = (tmpNode.CastleFrom % 10 == 1) ? "O-O-O" : "O-O";
                }

                UpdateBoardState(ref board, tmpNode);

                // An en passant capture by the computer is found after the move. A pawn now stands
                // directly in front of the enemy pawn that has just made a double step
                // (passantSquare), and that pawn is removed.
                if (playerPassant)
                {
                    if (board[tmpNode.MoveTo] > 10 
                     && board[tmpNode.MoveTo] < 20 
                     && passantSquare == tmpNode.MoveTo + 10
                     && board[tmpNode.MoveTo + 10] < -10 
                     && board[tmpNode.MoveTo + 10] > -20)
                    {
                        WriteCapturedPiece(board[tmpNode.MoveTo + 10], tmpNode.MoveTo + 10);
                        idleMoveCounter = 0;
                        board[tmpNode.MoveTo + 10] = 0;
                        myGameMove[4] = "y";
                        sanMove = moveFrom[0].ToString() + "x" + moveTo;
                    } 
                    else if (board[tmpNode.MoveTo] < -10 
                          && board[tmpNode.MoveTo] > -20 
                          && passantSquare == tmpNode.MoveTo - 10
                          && board[tmpNode.MoveTo - 10] > 10 
                          && board[tmpNode.MoveTo - 10] < 20)
                    {
                        WriteCapturedPiece(board[tmpNode.MoveTo - 10], tmpNode.MoveTo - 10);
                        idleMoveCounter = 0;
                        board[tmpNode.MoveTo - 10] = 0;
                        myGameMove[4] = "y";
                        sanMove = moveFrom[0].ToString() + "x" + moveTo;
                    }
                }

                if (board[tmpNode.MoveTo] != 0 && Math.Abs(board[tmpNode.MoveTo]) < 20)
                {
                    idleMoveCounter = 0;
                }

                playerPassant = tmpNode.SqPassant != 0;
                if (playerPassant)
                {
                    passantSquare = tmpNode.MoveTo;
                }
                else
                {
                    passantSquare = 0;
                }

                myGameMove[8] = "n";
                if (Math.Abs(board[tmpNode.MoveTo]) < 20)
                {
                    if (tmpNode.MoveTo > 90 || tmpNode.MoveTo < 29)
                    {
                        if (myColor == "computerBlack")
                        {
                            board[tmpNode.MoveTo] = (sbyte)(-80 - promotionID--);
                        }
                        else
                        {
                            board[tmpNode.MoveTo] = (sbyte)(80 + promotionID--);
                        }
                        iPromote = "queen";

                        myGameMove[8] = "Q";
                    }
                }

                playerCheck = IsCheckMove(ref board, System.Array.IndexOf(board, (board[tmpNode.MoveTo] >= 0) ? bKing : wKing));
                if (playerCheck)
                {
                    GetKingPosition(System.Array.IndexOf(board, (myColor != "computerBlack")
                        ? bKing : wKing));
                    checkedSquare = kingPosition;
                }

                tmpNode.Children.Clear();
                tmpNode.IsCheckNode = playerCheck;
                tmpNode.ParentNode.MoveFrom = 0;
                tmpNode.ParentNode.MoveTo = 0;
                tmpNode.MoveTo = 0;
                tmpNode.MoveFrom = 0;
                GenerateMoveBranchesFromLevel(1, false, tmpNode);

                if (tmpNode.Children.Count == 0)
                {
                    defeated = true;
                }
                myGameMove[5] = (!playerCheck) ? "n" : "y";
                myGameMove[6] = (!playerCheck || !defeated) ? "n" : "y";

            }
            tmpNode = null;
        }

        rootNode = null;

        // Check for stalemate condition.
        isStaleMate = (defeated && !playerCheck) || IsDraw();
        // With no legal move there is no move to report.
        if (myGameMove == null)
        {
            isFinished = true;
            return;
        }
        myGameMove[7] = (!isStaleMate) ? "n" : "y";

        // There's still action on the board.
        if (!isStaleMate && !defeated)
        {
            gameTurn = (!gameTurn.Equals("computerWhite")) ? "white" : "black";
        }

        isFinished = true;
        myGameMove[9] = "y";
    }

    /// <summary>
    /// Searches all children nodes until the leaves for each node value.
    /// </summary>
    /// <returns>A node evaluation value.</returns>
    /// <param name="alpha">Alpha value.</param>
    /// <param name="beta">Beta value.</param>
    /// <param name="level">Tree node.</param>
    /// <param name="isMax">If this is a max node.</param>
    /// <param name="node">A given node.</param>
    private int AlphaBeta(int alpha, int beta, byte level, bool isMax, TreeNode node)
    {
        if (node.Level >= internalTreeDepth || node.IsTerminalNode)
        {
            EvaluateBoard(node);
            return node.NodeValue;
        }

        GenerateMoveBranchesFromLevel(level, !isMax, node);

        int retNodeValue = 0;

        // Insurance for Checkmates or Stalemates.
        if (node.Children.Count == 0 && level == 1)
        {
            defeated = true;
            return 0;
        }


        foreach (TreeNode childNode in node.Children)
        {
            alphaBetaTmp = AlphaBeta(alpha, beta, (byte)(level + 1), !isMax, childNode);
            if (isMax)
            {
                beta = Math.Min(beta, alphaBetaTmp);
                if (beta <= alpha)
                {
                    childNode.NodeValue = alpha;
                    return alpha;
                }
            }
            else
            {
                alpha = Math.Max(alpha, alphaBetaTmp);
                if (beta <= alpha)
                {
                    childNode.NodeValue = beta;
                    return beta;
                }
            }
        }

        if (isMax)
        {
            retNodeValue = beta;
        }
        else
        {
            retNodeValue = alpha;
        }

        node.NodeValue = retNodeValue;
        return retNodeValue;
    }


    /// <summary>
    /// Converts the integer representation of a square to 
    /// algebraic notation.
    /// </summary>
    /// <returns>Location of a king in the array.</returns>
    /// <param name="kingPos">The position of a King in the array.</param>
    public void GetKingPosition(int kingPos)
    {
        kingPosition = (((char)(96 + kingPos % 10)).ToString()) + ((10 - kingPos / 10).ToString());
    }


    /// <summary>
    /// Generates the move branches from level.
    /// </summary>
    /// <param name="level">Level.</param>
    /// <param name="isMyTurn">If set to <c>true</c> is my turn.</param>
    /// <param name="node">Node.</param>
    private void GenerateMoveBranchesFromLevel(byte level, bool isMyTurn, TreeNode node)
    {
        if (level <= internalTreeDepth)
        {
            boardState = (sbyte[])board.Clone();
            UpdateBoardState(ref boardState, node);

            if (myColor == "computerBlack")
            {
                myPieces =      Array.FindAll(boardState, BlackPieceCollection);
                playerPieces =  Array.FindAll(boardState, WhitePieceCollection);
            }
            else
            {
                myPieces = Array.FindAll(boardState, WhitePieceCollection);
                playerPieces =  Array.FindAll(boardState, BlackPieceCollection);
            }

            if (isMyTurn)
            {
                for (pieceIter = 0; pieceIter < myPieces.Length; pieceIter++)
                {
                    GenerateChildren(myPieces[pieceIter], level, boardState, isMyTurn, node);
                }
            }
            else
            {
                for (pieceIter = 0; pieceIter < playerPieces.Length; pieceIter++)
                {
                    GenerateChildren(playerPieces[pieceIter], level, boardState, isMyTurn, node);
                }
            }          
        }
    }

    /// <summary>
    /// Generates the children nodes for each node.
    /// </summary>
    /// <param name="piece">Piece.</param>
    /// <param name="level">Level.</param>
    /// <param name="boardState">Board state.</param>
    /// <param name="isMyTurn">If set to <c>true</c> is my turn.</param>
    /// <param name="node">Node.</param>
    private bool GenerateChildren(sbyte piece, byte level, sbyte[] boardState, bool isMyTurn, TreeNode node)
    {

        if (Math.Abs(piece) - 10 < 10)
        {
            return GenerateMovePawn(piece, level, boardState, isMyTurn, node);
        }
        else if (Math.Abs(piece) - 20 < 10)
        {
            return GenerateMoveKnight(piece, level, boardState, isMyTurn, node);
        }
        else if (Math.Abs(piece) - 30 < 10)
        {
            return GenerateMoveBishop(piece, level, boardState, isMyTurn, node);
        }
        else if (Math.Abs(piece) - 40 < 10)
        {
            return GenerateMoveRook(piece, level, boardState, isMyTurn, node);
        }
        else if (Math.Abs(piece) - 80 < 10)
        {
            return GenerateMoveQueen(piece, level, boardState, isMyTurn, node);
        }
        return GenerateMoveKing(piece, level, boardState, isMyTurn, node);
    }

    /// <summary>
    /// Generates the move pawn.
    /// </summary>
    /// <param name="piece">Piece.</param>
    /// <param name="level">Level.</param>
    /// <param name="boardState">Board state.</param>
    /// <param name="isMyTurn">If set to <c>true</c> is my turn.</param>
    /// <param name="node">Node.</param>
    private bool GenerateMovePawn(sbyte piece, byte level, sbyte[] boardState, bool isMyTurn, TreeNode node)
    {
        isValidMovePiece = false;
        nodeInCheck = false;

        piecePos = (sbyte)System.Array.IndexOf(boardState, piece);

        if (piece < 0)
        {
            for (evalIter = 0; evalIter < blackPawnMoves.Length; evalIter++)
            {
                isAICapture = false;
                pawnIsPassant = 0;
                isPawnCapturePassant = false;
                if ((piecePos - 30 < 10) && blackPawnMoves[evalIter] == 20
                 && boardState[piecePos + 10] == 0
                 && boardState[piecePos + blackPawnMoves[evalIter]] == 0)
                {
                    isValidMovePiece = true;
                    pawnIsPassant = (sbyte)(piecePos + blackPawnMoves[evalIter]);
                }
                // 1 Step
                if (blackPawnMoves[evalIter] == 10
                 && boardState[piecePos + blackPawnMoves[evalIter]] == 0
                   )
                {
                    isValidMovePiece = true;
                }
                else if (blackPawnMoves[evalIter] % 10 != 0
                && boardState[piecePos + blackPawnMoves[evalIter]] > 0
                && boardState[piecePos + blackPawnMoves[evalIter]] != 99)
                {
                    isValidMovePiece = true;
                    isAICapture = true;
                }
                else if (blackPawnMoves[evalIter] % 10 != 0
                        && boardState[piecePos + blackPawnMoves[evalIter]] == 0
                        && node.SqPassant != 0 && piecePos > 60
                        )
                {
                    if (piecePos + blackPawnMoves[evalIter] == node.SqPassant + 10)
                    {
                        isValidMovePiece = true;
                        isPawnCapturePassant = true;
                        isAICapture = true;
                    }
                }

                if (node.IsCheckNode || level % 2 == 1)
                {
                    if (isValidMovePiece)
                    {
                        auxBoard = (sbyte[])board.Clone();
                        auxBoard[piecePos + blackPawnMoves[evalIter]] = auxBoard[piecePos];
                        auxBoard[piecePos] = (sbyte)setPieces.board;

                        nodeInCheck = IsCheckMove(ref auxBoard, System.Array.IndexOf(auxBoard, bKing));

                        if (nodeInCheck)
                        {
                            isValidMovePiece = false;
                        }
                    }
                }

                if (level == 2 && checkForCheck)
                {
                    auxBoard = (sbyte[])board.Clone();
                    auxBoard[piecePos + blackPawnMoves[evalIter]] = auxBoard[piecePos];
                    auxBoard[piecePos] = (sbyte)setPieces.board;

                    nodeInCheck = IsCheckMove(ref auxBoard, System.Array.IndexOf(auxBoard, wKing));
                }

                if (isValidMovePiece)
                {
                    if (isAICapture)
                    {
                        node.Children.Insert(0, new TreeNode(node, level, piecePos, (sbyte)(piecePos + blackPawnMoves[evalIter]), pawnIsPassant, isPawnCapturePassant, nodeInCheck));    
                    }
                    else
                    {
                        node.Children.Add(new TreeNode(node, level, piecePos, (sbyte)(piecePos + blackPawnMoves[evalIter]), pawnIsPassant, isPawnCapturePassant, nodeInCheck));
                    }
                    isValidMovePiece = false;
                }
            }
        }
        else
        {
            for (evalIter = 0; evalIter < whitePawnMoves.Length; evalIter++)
            {
                isAICapture = false;
                pawnIsPassant = 0;
                isPawnCapturePassant = false;
                if ((piecePos - 80 < 10 && piecePos - 80 > 0) && whitePawnMoves[evalIter] == -20
                 && boardState[piecePos - 10] == 0
                 && boardState[piecePos + whitePawnMoves[evalIter]] == 0)
                {
                    isValidMovePiece = true;
                    pawnIsPassant = (sbyte)(piecePos + whitePawnMoves[evalIter]);
                }
                // 1 Step
                if (whitePawnMoves[evalIter] == -10
                 && boardState[piecePos + whitePawnMoves[evalIter]] == 0
                   )
                {
                    isValidMovePiece = true;
                }
                else if (whitePawnMoves[evalIter] % 10 != 0
                && boardState[piecePos + whitePawnMoves[evalIter]] < 0
                && boardState[piecePos + whitePawnMoves[evalIter]] != 99)
                {
                    isValidMovePiece = true;
                    isAICapture = true;
                }
                else if (whitePawnMoves[evalIter] % 10 != 0
                        && boardState[piecePos + whitePawnMoves[evalIter]] == 0
                        && node.SqPassant != 0 && piecePos < 60
                        )
                {
                    if (piecePos + whitePawnMoves[evalIter] == node.SqPassant - 10)
                    {
                        isValidMovePiece = true;
                        isPawnCapturePassant = true;
                        isAICapture = true;
                    }
                }

                if (node.IsCheckNode || level % 2 == 1)
                {
                    if (isValidMovePiece)
                    {
                        auxBoard = (sbyte[])board.Clone();
                        auxBoard[piecePos + whitePawnMoves[evalIter]] = auxBoard[piecePos];
                        auxBoard[piecePos] = (sbyte)setPieces.board;

                        nodeInCheck = IsCheckMove(ref auxBoard, System.Array.IndexOf(auxBoard, wKing));

                        if (nodeInCheck)
                        {
                            isValidMovePiece = false;
                        }
                    }
                }

                if (level == 2 && checkForCheck)
                {
                    auxBoard = (sbyte[])board.Clone();
                    auxBoard[piecePos + whitePawnMoves[evalIter]] = auxBoard[piecePos];
                    auxBoard[piecePos] = (sbyte)setPieces.board;

                    nodeInCheck = IsCheckMove(ref auxBoard, System.Array.IndexOf(auxBoard, bKing));
                }

                if (isValidMovePiece)
                {
                    if (isAICapture)
                    {
                        node.Children.Insert(0, new TreeNode(node, level, piecePos, (sbyte)(piecePos + whitePawnMoves[evalIter]), pawnIsPassant, isPawnCapturePassant, nodeInCheck));    
                    }
                    else
                    {
                        node.Children.Add(new TreeNode(node, level, piecePos, (sbyte)(piecePos + whitePawnMoves[evalIter]), pawnIsPassant, isPawnCapturePassant, nodeInCheck));
                    }
                    isValidMovePiece = false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Generates the move knight.
    /// </summary>
    /// <param name="piece">Piece.</param>
    /// <param name="level">Level.</param>
    /// <param name="boardState">Board state.</param>
    /// <param name="isMyTurn">If set to <c>true</c> is my turn.</param>
    /// <param name="node">Node.</param>
    private bool GenerateMoveKnight(sbyte piece, byte level, sbyte[] boardState, bool isMyTurn, TreeNode node)
    {
        isValidMovePiece = false;
        nodeInCheck = false;

        piecePos = (sbyte)System.Array.IndexOf(boardState, piece);
        for (evalIter = 0; evalIter < knightMoves.Length; evalIter++)
        {
            isAICapture = false;
            if (boardState[piecePos + knightMoves[evalIter]] * piece <= 0
                    && boardState[piecePos + knightMoves[evalIter]] != 99)
            {
                if (boardState[piecePos + knightMoves[evalIter]] * piece != 0) 
                {
                    isAICapture = true;
                }

                if (node.IsCheckNode || level % 2 == 1)
                {
                    auxBoard = (sbyte[])board.Clone();
                    auxBoard[piecePos + knightMoves[evalIter]] = auxBoard[piecePos];
                    auxBoard[piecePos] = (sbyte)setPieces.board;

                    nodeInCheck = IsCheckMove(ref auxBoard, System.Array.IndexOf(auxBoard,
                        (piece >= 0) ? wKing : bKing));

                    if (nodeInCheck)
                    {
                        continue;
                    }
                }

                if (level == 2 && checkForCheck)
                {
                    auxBoard = (sbyte[])board.Clone();
                    auxBoard[piecePos + knightMoves[evalIter]] = auxBoard[piecePos];
                    auxBoard[piecePos] = (sbyte)setPieces.board;

                    nodeInCheck = IsCheckMove(ref auxBoard, System.Array.IndexOf(auxBoard, (piece >= 0) ? bKing : wKing));
                }
                isValidMovePiece = true;
            }

            if (isValidMovePiece)
            {
                if (isAICapture)
                {
                    node.Children.Insert(0, new TreeNode(node, level, piecePos,
                            (sbyte)(piecePos + knightMoves[evalIter]), nodeInCheck));
                }
                else
                {
                    node.Children.Add(new TreeNode(node, level, piecePos,
                            (sbyte)(piecePos + knightMoves[evalIter]), nodeInCheck));
                }
                isValidMovePiece = false;
            }
        }

        return true;
    }

    /// <summary>
    /// Generates the move bishop.
    /// </summary>
    /// <param name="piece">Piece.</param>
    /// <param name="level">Level.</param>
    /// <param name="boardState">Board state.</param>
    /// <param name="isMyTurn">If set to <c>true</c> is my turn.</param>
    /// <param name="node">Node.</param>
    private bool GenerateMoveBishop(sbyte piece, byte level, sbyte[] boardState, bool isMyTurn, TreeNode node)
    {
        piecePos = (sbyte)System.Array.IndexOf(boardState, piece);

        isCapturePiece = false;
        nodeInCheck = false;
        for (evalIter = 0; evalIter < bishopMoves.Length; evalIter++)
        {
            for (evalIter2 = piecePos + bishopMoves[evalIter]; 
                 boardState[evalIter2] != 99; 
                 evalIter2 += bishopMoves[evalIter])
            {
                isAICapture = false;
                if (boardState[evalIter2] * piece > 0)
                {
                    break;
                }
                else
                {
                    isCapturePiece = boardState[evalIter2] * piece < 0;
                    isAICapture = isCapturePiece;
                    // We check for CheckED SQUARES, meaning -OUR- pieces.
                    if (node.IsCheckNode || level % 2 == 1)
                    {      
                        auxBoard = (sbyte[])board.Clone();
                        auxBoard[evalIter2] = auxBoard[piecePos];
                        auxBoard[piecePos] = (sbyte)setPieces.board;

                        // Minimax search for the deepest level finds checked states.
                        nodeInCheck = IsCheckMove(ref auxBoard, System.Array.IndexOf(auxBoard,
                            (piece >= 0) ? wKing : bKing));
                
                        if (nodeInCheck)
                        {
                            if (isCapturePiece)
                            {
                                isCapturePiece = false;
                                break;
                            }
                            continue;
                        }
                    }

                    if (level == 2 && checkForCheck)
                    {
                        auxBoard = (sbyte[])board.Clone();
                        auxBoard[evalIter2] = auxBoard[piecePos];
                        auxBoard[piecePos] = (sbyte)setPieces.board;

                        // Minimax search for the deepest level finds checked states.
                        nodeInCheck = IsCheckMove(ref auxBoard, System.Array.IndexOf(auxBoard, (piece >= 0) ? bKing : wKing));
                        
                        if (isCapturePiece && !nodeInCheck)
                        {
                            isCapturePiece = false;
                            break;
                        }
                    }

                    if (isAICapture)
                    {
                        node.Children.Insert(0, new TreeNode(node, level, piecePos, (sbyte)evalIter2, nodeInCheck));
                    }
                    else
                    {
                        node.Children.Add(new TreeNode(node, level, piecePos, (sbyte)evalIter2, nodeInCheck));
                    }

                    if (isCapturePiece)
                    {
                        isCapturePiece = false;
                        break;
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Generates the move rook.
    /// </summary>
    /// <param name="piece">Piece.</param>
    /// <param name="level">Level.</param>
    /// <param name="boardState">Board state.</param>
    /// <param name="isMyTurn">If set to <c>true</c> is my turn.</param>
    /// <param name="node">Node.</param>
    private bool GenerateMoveRook(sbyte piece, byte level, sbyte[] boardState, bool isMyTurn, TreeNode node)
    {
        piecePos = (sbyte)System.Array.IndexOf(boardState, piece);

        isCapturePiece = false;
        nodeInCheck = false;
        for (evalIter = 0; evalIter < rookMoves.Length; evalIter++)
        {
            for (evalIter2 = piecePos + rookMoves[evalIter]; 
                 boardState[evalIter2] != 99; 
                 evalIter2 += rookMoves[evalIter])
            {
                isAICapture = false;
                if (boardState[evalIter2] * piece > 0)
                {
                    break;
                }
                else
                {
                    isCapturePiece = boardState[evalIter2] * piece < 0;
                    isAICapture = isCapturePiece;
                    // We check for CheckED SQUARES, meaning -OUR- pieces.
                    if (node.IsCheckNode || level % 2 == 1)
                    {      
                        auxBoard = (sbyte[])board.Clone();
                        auxBoard[evalIter2] = auxBoard[piecePos];
                        auxBoard[piecePos] = (sbyte)setPieces.board;

                        // Minimax search for the deepest level finds checked states.
                        nodeInCheck = IsCheckMove(ref auxBoard, System.Array.IndexOf(auxBoard, (piece >= 0) ? wKing : bKing));
                
                        if (nodeInCheck)
                        {
                            if (isCapturePiece)
                            {
                                isCapturePiece = false;
                                break;
                            }
                            continue;
                        }
                    }

                    if (level == 2 && checkForCheck)
                    {
                        auxBoard = (sbyte[])board.Clone();
                        auxBoard[evalIter2] = auxBoard[piecePos];
                        auxBoard[piecePos] = (sbyte)setPieces.board;

                        // Minimax search for the deepest level finds checked states.
                        nodeInCheck = IsCheckMove(ref auxBoard, System.Array.IndexOf(auxBoard, (piece >= 0) ? bKing : wKing));

                        if (isCapturePiece && !nodeInCheck)
                        {
                            isCapturePiece = false;
                            break;
                        }
                    }

                    if (isAICapture)
                    {
                        node.Children.Insert(0, new TreeNode(node, level, piecePos, (sbyte)evalIter2, nodeInCheck));
                    }
                    else
                    {
                        node.Children.Add(new TreeNode(node, level, piecePos, (sbyte)evalIter2, nodeInCheck));
                    }

                    if (isCapturePiece)
                    {
                        isCapturePiece = false;
                        break;
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Generates the move queen.
    /// </summary>
    /// <param name="piece">Piece.</param>
    /// <param name="level">Level.</param>
    /// <param name="boardState">Board state.</param>
    /// <param name="isMyTurn">If set to <c>true</c> is my turn.</param>
    /// <param name="node">Node.</param>
    private bool GenerateMoveQueen(sbyte piece, byte level, sbyte[] boardState, bool isMyTurn, TreeNode node)
    {
        piecePos = (sbyte)System.Array.IndexOf(boardState, piece);

        isCapturePiece = false;
        nodeInCheck = false;
        for (evalIter = 0; evalIter < allMoves.Length; evalIter++)
        {
            for (evalIter2 = piecePos + allMoves[evalIter]; 
                 boardState[evalIter2] != 99; 
                 evalIter2 += allMoves[evalIter])
            {
                isAICapture = false;
                if (boardState[evalIter2] * piece > 0)
                {
                    break;
                }
                else
                {
                    isCapturePiece = boardState[evalIter2] * piece < 0;
                    isAICapture = isCapturePiece;
                    // We check for CheckED SQUARES, meaning -OUR- pieces.
                    if (node.IsCheckNode || level % 2 == 1)
                    {      
                        auxBoard = (sbyte[])board.Clone();
                        auxBoard[evalIter2] = auxBoard[piecePos];
                        auxBoard[piecePos] = (sbyte)setPieces.board;

                        // Minimax search for the deepest level finds checked states.
                        nodeInCheck = IsCheckMove(ref auxBoard, System.Array.IndexOf(auxBoard, (piece >= 0) ? wKing : bKing));
                
                        if (nodeInCheck)
                        {
                            if (isCapturePiece)
                            {
                                isCapturePiece = false;
                                break;
                            }
                            continue;
                        }
                    }

                    if (level == 2 && checkForCheck)
                    {
                        auxBoard = (sbyte[])board.Clone();
                        auxBoard[evalIter2] = auxBoard[piecePos];
                        auxBoard[piecePos] = (sbyte)setPieces.board;

                        // Minimax search for the deepest level finds checked states.
                        nodeInCheck = IsCheckMove(ref auxBoard, System.Array.IndexOf(auxBoard, (piece >= 0) ? bKing : wKing));

                        if (isCapturePiece && !nodeInCheck)
                        {
                            isCapturePiece = false;
                            break;
                        }
                    }

                    if (isAICapture)
                    {
                        node.Children.Insert(0, new TreeNode(node, level, piecePos, (sbyte)evalIter2, nodeInCheck));
                    }
                    else
                    {
                        node.Children.Add(new TreeNode(node, level, piecePos, (sbyte)evalIter2, nodeInCheck));
                    }

                    if (isCapturePiece)
                    {
                        isCapturePiece = false;
                        break;
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Generates the move king.
    /// </summary>
    /// <param name="piece">Piece.</param>
    /// <param name="level">Level.</param>
    /// <param name="boardState">Board state.</param>
    /// <param name="isMyTurn">If set to <c>true</c> is my turn.</param>
    /// <param name="node">Node.</param>
    private bool GenerateMoveKing(sbyte piece, byte level, sbyte[] boardState, bool isMyTurn, TreeNode node)
    {
        isValidMovePiece = false;
        // Check only the deepest level.
        nodeInCheck = false;

        piecePos = (sbyte)System.Array.IndexOf(boardState, piece);
        for (evalIter = 0; evalIter < kingMoves.Length; evalIter++)
        {
            isAICapture = false;
            // We check for CheckED SQUARES, meaning -OUR- pieces.
            if (boardState[piecePos + kingMoves[evalIter]] * piece <= 0 && boardState[piecePos + kingMoves[evalIter]] != 99)
            {
                if (node.IsCheckNode || level % 2 == 1)
                {
                    auxBoard = (sbyte[])board.Clone();
                    auxBoard[piecePos + kingMoves[evalIter]] = auxBoard[piecePos];
                    auxBoard[piecePos] = (sbyte)setPieces.board;

                    nodeInCheck = IsCheckMove(ref auxBoard, System.Array.IndexOf(auxBoard, (piece >= 0) ? wKing : bKing));

                    if (nodeInCheck)
                    {
                        continue;
                    }

                    // A castling king, on its home square, may not cross an attacked square either.
                    if (Math.Abs(kingMoves[evalIter]) == 2 && piecePos == ((piece > 0) ? 95 : 25))
                    {
                        auxBoard = (sbyte[])board.Clone();
                        auxBoard[piecePos + kingMoves[evalIter] / 2] = auxBoard[piecePos];
                        auxBoard[piecePos] = (sbyte)setPieces.board;
                        if (IsCheckMove(ref auxBoard, piecePos + kingMoves[evalIter] / 2))
                        {
                            continue;
                        }
                    }
                }

                if (level == 2 && checkForCheck)
                {
                    auxBoard = (sbyte[])board.Clone();
                    auxBoard[piecePos + kingMoves[evalIter]] = auxBoard[piecePos];
                    auxBoard[piecePos] = (sbyte)setPieces.board;

                    nodeInCheck = IsCheckMove(ref auxBoard, System.Array.IndexOf(auxBoard, (piece >= 0) ? bKing : wKing));
                }

                // Castling is offered only from the home square with the king flag set and not
                // from a position in check, on the king's own step of 2 toward the rook, and the
                // rook lands beside it (from ± 1).
                if (piece > 0 
                    && piecePos == 95 
                    && wKingCastle[1] 
                    && !node.IsCheckNode)
                {
                    // Kingside, on the +2 step, needs f and g empty and the rook's starting value
                    // (42) still on h1. Queenside is on the -2 step.
                    if (kingMoves[evalIter] == 2
                     && boardState[96] == 0 
                     && boardState[97] == 0 
                     && boardState[98] == 42 
                     && wKingCastle[2])
                    {
                        node.Children.Add(new TreeNode(node, level, piecePos, (sbyte)(piecePos + 2), 
                            (sbyte)98, (sbyte)(piecePos + 1), nodeInCheck));
                    }
                    else if (kingMoves[evalIter] == -2
                          && boardState[94] == 0 
                          && boardState[93] == 0 
                          && boardState[92] == 0 
                          && boardState[91] == 41 
                          && wKingCastle[0])
                    {
                        node.Children.Add(new TreeNode(node, level, piecePos, (sbyte)(piecePos - 2), 
                            (sbyte)91, (sbyte)(piecePos - 1), nodeInCheck));
                    }
                }

                if (piece < 0 
                    && piecePos == 25
                    && bKingCastle[1]
                    && !node.IsCheckNode)
                {
                    if (kingMoves[evalIter] == 2
                     && boardState[26] == 0 
                     && boardState[27] == 0 
                     && boardState[28] == -42 
                     && bKingCastle[2])
                    {
                        node.Children.Add(new TreeNode(node, level, piecePos, (sbyte)(piecePos + 2), 
                            (sbyte)28, (sbyte)(piecePos + 1), nodeInCheck));
                    }
                    else if (kingMoves[evalIter] == -2
                          && boardState[24] == 0 
                          && boardState[23] == 0 
                          && boardState[22] == 0 
                          && boardState[21] == -41 
                          && bKingCastle[0])
                    {
                        node.Children.Add(new TreeNode(node, level, piecePos, (sbyte)(piecePos - 2), 
                            (sbyte)21, (sbyte)(piecePos - 1), nodeInCheck));
                    }
                }

                if (Math.Abs(kingMoves[evalIter]) != 2)
                {
                    isValidMovePiece = true;
                    if (boardState[piecePos + kingMoves[evalIter]] * piece != 0) 
                    {
                        isAICapture = true;
                    }
                }
            }

            if (isValidMovePiece)
            {
                if (isAICapture)
                {
                    node.Children.Insert(0, new TreeNode(node, level, piecePos,
                            (sbyte)(piecePos + kingMoves[evalIter]), nodeInCheck));
                }
                else
                {
                    node.Children.Add(new TreeNode(node, level, piecePos,
                            (sbyte)(piecePos + kingMoves[evalIter]), nodeInCheck));
                }
                isValidMovePiece = false;
            }
        }
        return true;
    }

    /// <summary>
    /// Gets the move to play.
    /// </summary>
    /// <param name="pFrom">Piece's position.</param>
    /// <param name="pTo">Piece's next position.</param>
    /// <param name="cFrom">Castle's pieces FROM square.</param>
    /// <param name="cTo">Castle's pieces TO square.</param>
    private void GetMoveToPlay(sbyte pFrom, sbyte pTo, sbyte cFrom, sbyte cTo)
    {
        int xFrom = pFrom / 10;
        int yFrom = pFrom % 10;
        moveFrom = ((char)(96 + yFrom)).ToString() + (10 - xFrom).ToString();

        int xTo = pTo / 10;
        int yTo = pTo % 10;
        moveTo = ((char)(96 + yTo)).ToString() + (10 - xTo).ToString();

        if (wKingCastle[2] &&
            pFrom == 98)
        {
            wKingCastle[2] = false;
        }

        if (wKingCastle[0] &&
            pFrom == 91)
        {
            wKingCastle[0] = false;
        }

        if (wKingCastle[1] &&
            pFrom == 95)
        {
            wKingCastle[1] = false;
        }

        if (bKingCastle[2] &&
            pFrom == 28)
        {
            bKingCastle[2] = false;
        }

        if (bKingCastle[0] &&
            pFrom == 21)
        {
            bKingCastle[0] = false;
        }

        if (bKingCastle[1] &&
            pFrom == 25)
        {
            bKingCastle[1] = false;
        }

        isCastle = cFrom != 0;

        if (isCastle)
        {
            xFrom = cFrom / 10;
            yFrom = cFrom % 10;
            castleFrom = ((char)(96 + yFrom)).ToString() + (10 - xFrom).ToString();

            xTo = cTo / 10;
            yTo = cTo % 10;
            castleTo = ((char)(96 + yTo)).ToString() + (10 - xTo).ToString();

            if (cFrom / 10 == 9) // White
            {
                if (cFrom == 98)
                {
                    wKingCastle[2] = false;
                }

                if (cFrom == 91)
                {
                    wKingCastle[0] = false;
                }

                wKingCastle[1] = false;
            }
            else // Black
            {
                if (cFrom == 28)
                {
                    bKingCastle[2] = false;
                }

                if (cFrom == 21)
                {
                    bKingCastle[0] = false;
                }

                bKingCastle[1] = false;
            }
        }

    }

    /// <summary>
    /// Updates the board state by collecting the moves from each tree node.
    /// </summary>
    /// <param name="board">Board.</param>
    /// <param name="node">Node.</param>
    private void UpdateBoardState(ref sbyte[] board, TreeNode node)
    {
        tmpNode = node;
        updateBSCounter = node.Level * 2;
        moveHistory = new Stack<sbyte>(node.Level * 2);

        while (tmpNode.ParentNode != null)
        {
            moveHistory.Push(tmpNode.MoveTo);
            moveHistory.Push(tmpNode.MoveFrom);

            if (tmpNode.CastleFrom != 0)
            {
                moveHistory.Push(tmpNode.CastleTo);
                moveHistory.Push(tmpNode.CastleFrom);
                updateBSCounter += 2;
            }

            // shift nodes
            tmpNode = tmpNode.ParentNode;
        }

        updateBSFrom = 0;
        updateBSTo = 0;
        while (updateBSCounter > 0)
        {
            updateBSFrom = moveHistory.Pop();
            updateBSTo = moveHistory.Pop();

            board[updateBSTo] = board[updateBSFrom];
            board[updateBSFrom] = 0;

            // This looks only at the final node's en passant flag and clears the square its parent
            // moved to, once per replayed step. A root made no move: GetBestMove takes the pawn
            // from the live board after the move.
            if (node.IsPassantCapture && node.ParentNode.MoveTo != 0)
            {
                board[node.ParentNode.MoveTo] = 0;
            }

            updateBSCounter -= 2;
        }
        moveHistory = null;
    }

    /// <summary>
    /// Iterates a piece to determine if the king is in CHECK.
    /// </summary>
    /// <param name="boardState">Board state.</param>
    /// <param name="pos">Position.</param>
    private bool IsCheckMove(ref sbyte[] boardState, int pos)
    {
        checkIterI = 0;
        checkIterJ = 0;

        if (pos < 0)
        {
            return true;
        }

        if (boardState[pos] < 0)
        {
            playerAttackPieces = Array.FindAll(boardState, WhitePieceCollection);
        }
        else
        {
            playerAttackPieces = Array.FindAll(boardState, BlackPieceCollection);
        }

        for (aPieceIter = 0; aPieceIter < playerAttackPieces.Length; aPieceIter++)
        {
            checkAtPos = (sbyte)System.Array.IndexOf(boardState, playerAttackPieces[aPieceIter]);
            if (Math.Abs(playerAttackPieces[aPieceIter]) - 10 < 10)
            {
                if (checkAtPos - 9 == pos || checkAtPos - 11 == pos)
                {
                    if (playerAttackPieces[aPieceIter] > 0)
                    {
                        return true;
                    }
                }
                if (checkAtPos + 9 == pos || checkAtPos + 11 == pos)
                {
                    if (playerAttackPieces[aPieceIter] < 0)
                    {
                        return true;
                    }
                }
            }
            else if (Math.Abs(playerAttackPieces[aPieceIter]) - 20 < 10)
            {
                for (checkIterI = 0; checkIterI < 8; checkIterI++)
                {
                    if (checkAtPos + knightMoves[checkIterI] == pos)
                    {
                        return true;
                    }
                }
            }
            else if (Math.Abs(playerAttackPieces[aPieceIter]) - 30 < 10)
            {
                for (checkIterI = 0; checkIterI < 4; checkIterI++)
                {
                    for (checkIterJ = checkAtPos + bishopMoves[checkIterI];
                         boardState[checkIterJ] != 99; 
                         checkIterJ += bishopMoves[checkIterI])
                    {
                        if (checkIterJ == pos)
                        {
                            return true;
                        }
                        if (boardState[checkIterJ] != (int)setPieces.board) break;
                    }
                }
            }
            else if (Math.Abs(playerAttackPieces[aPieceIter]) - 40 < 10)
            {
                for (checkIterI = 0; checkIterI < 4; checkIterI++)
                {
                    for (checkIterJ = checkAtPos + rookMoves[checkIterI];
                         boardState[checkIterJ] != 99; 
                         checkIterJ += rookMoves[checkIterI])
                    {
                        if (checkIterJ == pos)
                        {
                            return true;
                        }
                        if (boardState[checkIterJ] != (int)setPieces.board) break;
                    }
                }

            }
            else if (Math.Abs(playerAttackPieces[aPieceIter]) - 80 < 10)
            {
                for (checkIterI = 0; checkIterI < 8; checkIterI++)
                {
                    for (checkIterJ = checkAtPos + allMoves[checkIterI];
                         boardState[checkIterJ] != 99;
                         checkIterJ += allMoves[checkIterI])
                    {
                        if (checkIterJ == pos)
                        {
                            return true;
                        }
                        if (boardState[checkIterJ] != (int)setPieces.board) break;
                    }
                }
            }
            else
            {
                for (checkIterI = 0; checkIterI < 8; checkIterI++)
                {
                    if (checkAtPos + allMoves[checkIterI] == pos)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    private int GetBoardEvaluation()
    {
        rootNode = new TreeNode();
        EvaluateBoard(rootNode);
        return rootNode.NodeValue;
    }

    /// <summary>
    /// Evaluates the board.
    /// </summary>
    /// <param name="node">Node.</param>
    private void EvaluateBoard(TreeNode node)
    {
        boardEval = (sbyte[])board.Clone();
        UpdateBoardState(ref boardEval, node);

        whiteState = 0;
        blackState = 0;
        wBishopCount = 0;
        bBishopCount = 0;
        whiteCountBE = 0;
        blackCountBE = 0;
        wKingPosBE = (sbyte)(0);
        bKingPosBE = (sbyte)(0);

        nPosBE = 0;
        for (iterBE = 21; iterBE <= 98; iterBE++)
        {
            if (boardEval[iterBE] == 0 || boardEval[iterBE] == 99)
            {
                continue;
            }
            else if (boardEval[iterBE] > 0)
            {
                nPosBE = 8 * (iterBE / 10 - 2) + ((iterBE % 10) - 1);

                if (boardEval[iterBE] - 10 < 10)
                {
                    whiteState += 100 + pawnScore[nPosBE] + EvaluatePawn(iterBE);
                }
                else if (boardEval[iterBE] - 20 < 10)
                {
                    whiteState += 320 + knightScore[nPosBE] 
                        + EvaluatePieceMobility(iterBE, 'K', 1);
                }
                else if (boardEval[iterBE] - 30 < 10)
                {
                    whiteState += 330
                        + bishopScore[nPosBE] + EvaluatePieceMobility(iterBE, 'B', 1);
                    wBishopCount++;
                    if (wBishopCount == 2)
                    {
                        whiteState += 10; // Pair of bishops.
                    }
                }
                else if (boardEval[iterBE] - 40 < 10)
                {
                    whiteState += 500
                        + rookScore[nPosBE] + EvaluatePieceMobility(iterBE, 'R', 1);
                }
                else if (boardEval[iterBE] - 80 < 10)
                {
                    whiteState += 900
                        + queenScore[nPosBE] + EvaluatePieceMobility(iterBE, 'Q', 1);
                }
                else
                {
                    whiteState += 20000;
                    wKingPosBE = (sbyte)nPosBE;
                }
                whiteCountBE++;
            }
            else
            {
                nPosBE = 63 - (8 * (iterBE / 10 - 2) + ((iterBE % 10) - 1));

                if (boardEval[iterBE] + 10 > -10)
                {
                    blackState += 100 + pawnScore[nPosBE] + EvaluatePawn(iterBE);
                }
                else if (boardEval[iterBE] + 20 > -10)
                {
                    blackState += 320 + knightScore[nPosBE] 
                        + EvaluatePieceMobility(iterBE, 'K', -1);
                }
                else if (boardEval[iterBE] + 30 > -10)
                {
                    blackState += 330
                        + bishopScore[nPosBE] + EvaluatePieceMobility(iterBE, 'B', -1);
                    bBishopCount++;
                    if (bBishopCount == 2)
                    {
                        blackState += 10; // Pair of bishops.
                    }
                }
                else if (boardEval[iterBE] + 40 > -10)
                {
                    blackState += 500
                        + rookScore[nPosBE] + EvaluatePieceMobility(iterBE, 'R', -1);
                }
                else if (boardEval[iterBE] + 80 > -10)
                {
                    blackState += 900
                        + queenScore[nPosBE] + EvaluatePieceMobility(iterBE, 'Q', -1);
                }
                else
                {
                    blackState += 20000;
                    bKingPosBE = (sbyte)nPosBE;
                }
                blackCountBE++;
            }
        }

        if (whiteCountBE < 8)
        {
            whiteState += kingEndScore[wKingPosBE];
        }
        else
        {
            whiteState += kingScore[wKingPosBE];
        }

        if (blackCountBE < 8)
        {
            blackState += kingEndScore[bKingPosBE];
        }
        else
        {
            blackState += kingScore[bKingPosBE];
        }

        if (myColor == "computerBlack")
        {
            node.NodeValue = blackState - whiteState + EvaluateBoardPawns()
                + (numOfRandoms >= 8 ? 0 : rdm.Next(-50, 50));
        }
        else
        {
            node.NodeValue = whiteState - blackState - EvaluateBoardPawns()
                + (numOfRandoms >= 8 ? 0 : rdm.Next(-50, 50));
        }

        ResetPawnCount();
    }

    /// <summary>
    /// Evaluates the pawn positions.
    /// </summary>
    /// <param name="pos">Position.</param>
    private int EvaluatePawn(int pos)
    {
        int retVal = 0;
        if (pos % 10 == 1 || pos % 10 == 8)
        {
            retVal = retVal - 15;
        }
        if (pos % 10 == 4 || pos % 10 == 5)
        {
            retVal = retVal - 30;
        }
        if (boardEval[pos] < 0)
        {
            if (blackPawnCount[pos % 10 - 1] > 0)
            {
                retVal = retVal - 12;
            }
            blackPawnCount[pos % 10 - 1] += 10;
            if (pos > 90)
            {
                retVal = retVal + 900;
            }
        }
        else
        {
            if (whitePawnCount[pos % 10 - 1] > 0)
            {
                retVal = retVal - 12;
            }
            whitePawnCount[pos % 10 - 1] += 10;
            if (pos < 30)
            {
                retVal = retVal + 900;
            }
        }
        return retVal;
    }

    /// <summary>
    /// Evaluates the current board's pawns and their strategic position.
    /// </summary>
    private int EvaluateBoardPawns()
    {
        int retVal = 0;

        // black pawns
        if (blackPawnCount[0] > 0 && blackPawnCount[1] == 0)
            retVal -= 12;
        if (blackPawnCount[1] > 0 && blackPawnCount[0] == 0 && blackPawnCount[2] == 0)
            retVal -= 14;
        if (blackPawnCount[2] > 0 && blackPawnCount[1] == 0 && blackPawnCount[3] == 0)
            retVal -= 16;
        if (blackPawnCount[3] > 0 && blackPawnCount[2] == 0 && blackPawnCount[4] == 0)
            retVal -= 20;
        if (blackPawnCount[4] > 0 && blackPawnCount[3] == 0 && blackPawnCount[5] == 0)
            retVal -= 20;
        if (blackPawnCount[5] > 0 && blackPawnCount[4] == 0 && blackPawnCount[6] == 0)
            retVal -= 16;
        if (blackPawnCount[6] > 0 && blackPawnCount[5] == 0 && blackPawnCount[7] == 0)
            retVal -= 14;
        if (blackPawnCount[7] > 0 && blackPawnCount[6] == 0)
            retVal -= 12;

        // white pawns
        if (whitePawnCount[0] > 0 && whitePawnCount[1] == 0)
            retVal += 12;
        if (whitePawnCount[1] > 0 && whitePawnCount[0] == 0 && whitePawnCount[2] == 0)
            retVal += 14;
        if (whitePawnCount[2] > 0 && whitePawnCount[1] == 0 && whitePawnCount[3] == 0)
            retVal += 16;
        if (whitePawnCount[3] > 0 && whitePawnCount[2] == 0 && whitePawnCount[4] == 0)
            retVal += 20;
        if (whitePawnCount[4] > 0 && whitePawnCount[3] == 0 && whitePawnCount[5] == 0)
            retVal += 20;
        if (whitePawnCount[5] > 0 && whitePawnCount[4] == 0 && whitePawnCount[6] == 0)
            retVal += 16;
        if (whitePawnCount[6] > 0 && whitePawnCount[5] == 0 && whitePawnCount[7] == 0)
            retVal += 14;
        if (whitePawnCount[7] > 0 && whitePawnCount[6] == 0)
            retVal += 12;

        return retVal;
    }

    /// <summary>
    /// Evaluates the mobility of a specified piece type.
    /// </summary>
    /// <param name="pos">Position.</param>
    /// <param name="pType">Piece Type.</param>
    /// <param name="pColor">Piece Color.</param>
    private int EvaluatePieceMobility(int pos, char pType, int pColor)
    {
        int retVal = 0;
        if (pType == 'B')
        {
            if (boardEval[pos + 11] != 99 && boardEval[pos + 11] * pColor <= 0)
                retVal = retVal + 5;
            if (boardEval[pos + 9] != 99 && boardEval[pos + 9] * pColor <= 0)
                retVal = retVal + 5;
            if (boardEval[pos - 11] != 99 && boardEval[pos - 11] * pColor <= 0)
                retVal = retVal + 5;
            if (boardEval[pos - 9] != 99 && boardEval[pos - 9] * pColor <= 0)
                retVal = retVal + 5;
        }
        else if (pType == 'K')
        {
            if (boardEval[pos + 21] != 99 && boardEval[pos + 21] * pColor <= 0)
                retVal = retVal + 5;
            if (boardEval[pos + 19] != 99 && boardEval[pos + 19] * pColor <= 0)
                retVal = retVal + 5;
            if (boardEval[pos - 21] != 99 && boardEval[pos - 21] * pColor <= 0)
                retVal = retVal + 5;
            if (boardEval[pos - 19] != 99 && boardEval[pos - 19] * pColor <= 0)
                retVal = retVal + 5;
            if (boardEval[pos + 12] != 99 && boardEval[pos + 12] * pColor <= 0)
                retVal = retVal + 5;
            if (boardEval[pos + 8] != 99 && boardEval[pos + 8] * pColor <= 0)
                retVal = retVal + 5;
            if (boardEval[pos - 12] != 99 && boardEval[pos - 12] * pColor <= 0)
                retVal = retVal + 5;
            if (boardEval[pos - 8] != 99 && boardEval[pos - 8] * pColor <= 0)
                retVal = retVal + 5;
        }
        else if (pType == 'Q')
        {
            if (boardEval[pos + 11] != 99 && boardEval[pos + 11] * pColor <= 0)
                retVal = retVal + 5;
            if (boardEval[pos + 9] != 99 && boardEval[pos + 9] * pColor <= 0)
                retVal = retVal + 5;
            if (boardEval[pos - 11] != 99 && boardEval[pos - 11] * pColor <= 0)
                retVal = retVal + 5;
            if (boardEval[pos - 9] != 99 && boardEval[pos - 9] * pColor <= 0)
                retVal = retVal + 5;
            if (boardEval[pos + 10] != 99 && boardEval[pos + 10] * pColor <= 0)
                retVal = retVal + 5;
            if (boardEval[pos + 1] != 99 && boardEval[pos + 1] * pColor <= 0)
                retVal = retVal + 5;
            if (boardEval[pos - 10] != 99 && boardEval[pos - 10] * pColor <= 0)
                retVal = retVal + 5;
            if (boardEval[pos - 1] != 99 && boardEval[pos - 1] * pColor <= 0)
                retVal = retVal + 5;
        }
        else
        {
            if (boardEval[pos + 10] != 99 && boardEval[pos + 10] * pColor <= 0)
                retVal = retVal + 5;
            if (boardEval[pos + 1] != 99 && boardEval[pos + 1] * pColor <= 0)
                retVal = retVal + 5;
            if (boardEval[pos - 10] != 99 && boardEval[pos - 10] * pColor <= 0)
                retVal = retVal + 5;
            if (boardEval[pos - 1] != 99 && boardEval[pos - 1] * pColor <= 0)
                retVal = retVal + 5;
        }
        return retVal;
    }

    /// <summary>
    /// Resets the pawn count for each side of the board for the next board evaluation.
    /// </summary>
    private void ResetPawnCount()
    {
        whitePawnCount[0] = 0;
        blackPawnCount[0] = 0;
        whitePawnCount[1] = 0;
        blackPawnCount[1] = 0;
        whitePawnCount[2] = 0;
        blackPawnCount[2] = 0;
        whitePawnCount[3] = 0;
        blackPawnCount[3] = 0;
        whitePawnCount[4] = 0;
        blackPawnCount[4] = 0;
        whitePawnCount[5] = 0;
        blackPawnCount[5] = 0;
        whitePawnCount[6] = 0;
        blackPawnCount[6] = 0;
        whitePawnCount[7] = 0;
        blackPawnCount[7] = 0;
    }

    // History Movements and Historic Board Evaluation.

    public void UndoHistoricMove(string playerMove, bool isWhiteTurn)
    {
        checkedSquare = String.Empty;
        playerPassant = false;
        inCheck = false;
        PlayerCheck = false;

        sbyte tmpPiece = 0;
        idleMoveCounter--;
        if (idleMoveCounter < 0)
        {
            idleMoveCounter = 0;
        }

        if (playerMove == "O-O")
        {
            if (!isWhiteTurn)
            {
                board[25] = board[27];
                board[27] = 0;
                board[28] = board[26];
                board[26] = 0;

                bKingCastle[1] = true;
                bKingCastle[2] = true;

                historyMove = "black-king-g8-e8";
                historyCastleMove = "black-rook-f8-h8";
            }
            else
            {
                board[95] = board[97];
                board[97] = 0;
                board[98] = board[96];
                board[96] = 0;         

                wKingCastle[1] = true;
                wKingCastle[2] = true;

                historyMove = "white-king-g1-e1";
                historyCastleMove = "white-rook-f1-h1";
            }
        }
        else if (playerMove == "O-O-O")
        {
            if (!isWhiteTurn)
            {
                board[25] = board[23];
                board[23] = 0;
                board[21] = board[24];
                board[24] = 0;

                bKingCastle[1] = true;
                bKingCastle[0] = true;

                historyMove = "black-king-c8-e8";
                historyCastleMove = "black-rook-d8-a8";
            }
            else
            {
                board[95] = board[93];
                board[93] = 0;
                board[91] = board[94];
                board[94] = 0;

                wKingCastle[1] = true;
                wKingCastle[0] = true;

                historyMove = "white-king-c1-e1";
                historyCastleMove = "white-rook-d1-a1";
            }
        }
        else
        {
            string[] mSplit = playerMove.Split('-');
            bool isCapture = mSplit[1].Contains("x");
            int tmpPromote = 0;
            string tmpTo = String.Empty;
            string tmpPromotionToReplace = "none";
            string tmpPromotionToReplaceAt = "none";

            if (isCapture)
            {
                if (pieceAbr.Contains(mSplit[1][1].ToString()))
                {
                    if (mSplit[1][1] == 'Q')
                    {
                        tmpPromotionToReplace = "queen";
                    }
                    else if (mSplit[1][1] == 'R')
                    {
                        tmpPromotionToReplace = "rook";
                    }
                    else if (mSplit[1][1] == 'B')
                    {
                        tmpPromotionToReplace = "bishop";
                    }
                    else if (mSplit[1][1] == 'N')
                    {
                        tmpPromotionToReplace = "knight";
                    }
                    tmpTo = mSplit[1].Substring(2, 2);
                }
                else
                {
                    tmpPromotionToReplace = "pawn";
                    tmpTo = mSplit[1].Substring(1, 2);
                }
            }
            else
            {
                tmpTo = mSplit[1].Substring(0, 2);
            }

            if (mSplit[0].Length == 2)
            {
                if (playerMove.Contains("+"))
                {
                    tmpPromote = mSplit[1].Length - 2;
                }
                else
                {
                    tmpPromote = mSplit[1].Length - 1;
                }

                if (pieceAbr.Contains(mSplit[1][tmpPromote].ToString()))
                {
                    if (mSplit[1][tmpPromote] == 'Q')
                    {
                        tmpPromotionToReplaceAt = "queen";
                    }
                    else if (mSplit[1][tmpPromote] == 'R')
                    {
                        tmpPromotionToReplaceAt = "rook";
                    }
                    else if (mSplit[1][tmpPromote] == 'B')
                    {
                        tmpPromotionToReplaceAt = "bishop";
                    }
                    else if (mSplit[1][tmpPromote] == 'N')
                    {
                        tmpPromotionToReplaceAt = "knight";
                    }
                }
            }

            if (mSplit[0].Length > 2)
            {
                mSplit[0] = mSplit[0].Substring(1);
            }
            playerFrom = System.Convert.ToSByte(((10 - (int)char.GetNumericValue(tmpTo, 1)).ToString()) + (((sbyte)tmpTo[0]) - 96).ToString());
            playerTo = System.Convert.ToSByte(((10 - (int)char.GetNumericValue(mSplit[0], 1)).ToString()) + (((sbyte)mSplit[0][0]) - 96).ToString());

            tmpPiece = board[playerFrom];
            if (tmpPromotionToReplaceAt == "none")
            {
                board[playerTo] = tmpPiece;

                historyMove = (tmpPiece <= 0) ? "black-" : "white-";
                if (Math.Abs(tmpPiece) < 20)
                {
                    historyMove += "pawn-";
                }
                else if (Math.Abs(tmpPiece) > 20 && Math.Abs(tmpPiece) < 30)
                {
                    historyMove += "knight-";
                }
                else if (Math.Abs(tmpPiece) > 30 && Math.Abs(tmpPiece) < 40)
                {
                    historyMove += "bishop-";
                }
                else if (Math.Abs(tmpPiece) > 40 && Math.Abs(tmpPiece) < 50)
                {
                    historyMove += "rook-";
                }
                else if (Math.Abs(tmpPiece) > 70 && Math.Abs(tmpPiece) < 90)
                {
                    historyMove += "queen-";
                }
                else
                {
                    historyMove += "king-";
                }
                historyMove = historyMove + tmpTo + "-" + mSplit[0];
            }
            else
            { // Get the right piece to be in from within the arrays of pieces.
                WriteCapturedPiece(tmpPiece, playerFrom);
                board[playerTo] = GetRestoredPiece("pawn", tmpPiece > 0);


                restorePawnPiece = ((tmpPiece <= 0) ? "black-pawn-" : "white-pawn-") + mSplit[0];
                historyMove = String.Empty;
            }

            if (tmpPromotionToReplace == "none")
            {
                board[playerFrom] = 0;
            }
            else if (mSplit[1].Contains("e.p."))
            {
                if (playerFrom > 40 && playerFrom < 50)
                {
                    board[playerFrom + 10] = GetRestoredPiece("pawn", (tmpPiece < 0));
                    restorePiece = ((tmpPiece <= 0) ? "white-" : "black-") + tmpPromotionToReplace + "-" + tmpTo[0] + "5";
                    board[playerFrom] = 0;
                    playerPassant = true;
                    passantSquare = (sbyte)(playerFrom + 10);
                }
                else if (playerFrom > 70 && playerFrom < 80)
                {
                    board[playerFrom - 10] = GetRestoredPiece("pawn", (tmpPiece < 0));
                    restorePiece = ((tmpPiece <= 0) ? "white-" : "black-") + tmpPromotionToReplace + "-" + tmpTo[0] + "4";
                    board[playerFrom] = 0;
                    playerPassant = true;
                    passantSquare = (sbyte)(playerFrom - 10);
                }
            }
            else
            {
                board[playerFrom] = GetRestoredPiece(tmpPromotionToReplace, (tmpPiece < 0));
                restorePiece = ((tmpPiece <= 0) ? "white-" : "black-") + tmpPromotionToReplace + "-" + tmpTo;
            }
        }

        if (gameTurn.Contains("hite"))
        {
            if (myColor.Equals(string.Empty))
            {
                gameTurn = "black";
            }
            else
            {
                gameTurn = (gameTurn.Contains("computer")) ? "black" : "computerBlack";
            }
        }
        else if (gameTurn.Contains("lack"))
        {
            if (myColor.Equals(string.Empty))
            {
                gameTurn = "white";
            }
            else
            {
                gameTurn = (gameTurn.Contains("computer")) ? "white" : "computerWhite";
            }
        }

        if (myColor == "computerBlack" || myColor == "computerWhite")
        {
            inCheck = playerMove.Contains("+");
        }
        else if(tmpPiece != 0)
        {
            PlayerCheck = playerMove.Contains("+");
        }

        if (inCheck || PlayerCheck)
        {
            if (board[playerTo] < 0)
            {
                GetKingPosition(System.Array.IndexOf(board, bKing));
                checkedSquare = kingPosition;
            }
            else
            {
                GetKingPosition(System.Array.IndexOf(board, wKing));
                checkedSquare = kingPosition;
            }               
        }
        
    }

    public void RedoHistoricMove(string playerMove, bool isWhiteTurn)
    {
        checkedSquare = String.Empty;
        playerPassant = false;
        inCheck = false;
        PlayerCheck = false;

        idleMoveCounter++;
        sbyte tmpPiece = 0;
        if (playerMove == "O-O")
        {
            if (!isWhiteTurn)
            {
                board[27] = board[25];
                board[25] = 0;
                board[26] = board[28];
                board[28] = 0;

                bKingCastle[1] = false;
                bKingCastle[2] = false;

                historyMove = "black-king-e8-g8";
                historyCastleMove = "black-rook-h8-f8";
            }
            else
            {
                board[97] = board[95];
                board[95] = 0;
                board[96] = board[98];
                board[98] = 0;

                wKingCastle[1] = false;
                wKingCastle[2] = false;

                historyMove = "white-king-e1-g1";
                historyCastleMove = "white-rook-h1-f1";
            }
        }
        else if (playerMove == "O-O-O")
        {
            if (!isWhiteTurn)
            {
                board[23] = board[25];
                board[25] = 0;
                board[24] = board[21];
                board[21] = 0;

                bKingCastle[1] = false;
                bKingCastle[0] = false;

                historyMove = "black-king-e8-c8";
                historyCastleMove = "black-rook-a8-d8";
            }
            else
            {
                board[93] = board[95];
                board[95] = 0;
                board[94] = board[91];
                board[91] = 0;

                wKingCastle[1] = false;
                wKingCastle[0] = false;

                historyMove = "white-king-e1-c1";
                historyCastleMove = "white-rook-a1-d1";
            }
        }
        else
        {
            string[] mSplit = playerMove.Split('-');
            bool isCapture = mSplit[1].Contains("x");
            int tmpPromote = 0;
            string tmpTo = String.Empty;
            string tmpPromotionToReplace = "none";

            if (isCapture)
            {
                if (pieceAbr.Contains(mSplit[1][1].ToString()))
                {
                    tmpTo = mSplit[1].Substring(2, 2);
                }
                else
                {
                    tmpTo = mSplit[1].Substring(1, 2);
                }
                idleMoveCounter = 0;
            }
            else
            {
                tmpTo = mSplit[1].Substring(0, 2);
            }

            if (mSplit[0].Length == 2)
            {
                if (playerMove.Contains("+"))
                {
                    tmpPromote = mSplit[1].Length - 2;
                }
                else
                {
                    tmpPromote = mSplit[1].Length - 1;
                }

                if (pieceAbr.Contains(mSplit[1][tmpPromote].ToString()))
                {
                    if (mSplit[1][tmpPromote] == 'Q')
                    {
                        tmpPromotionToReplace = "queen";
                    }
                    else if (mSplit[1][tmpPromote] == 'R')
                    {
                        tmpPromotionToReplace = "rook";
                    }
                    else if (mSplit[1][tmpPromote] == 'B')
                    {
                        tmpPromotionToReplace = "bishop";
                    }
                    else if (mSplit[1][tmpPromote] == 'N')
                    {
                        tmpPromotionToReplace = "knight";
                    }
                }
            }

            if (mSplit[0].Length > 2)
            {
                mSplit[0] = mSplit[0].Substring(1);
            }
            playerFrom = System.Convert.ToSByte(((10 - (int)char.GetNumericValue(mSplit[0], 1)).ToString()) + (((sbyte)mSplit[0][0]) - 96).ToString());
            playerTo = System.Convert.ToSByte(((10 - (int)char.GetNumericValue(tmpTo, 1)).ToString()) + (((sbyte)tmpTo[0]) - 96).ToString());

            tmpPiece = board[playerFrom];

            historyMove = (tmpPiece <= 0) ? "black-" : "white-";
            if (Math.Abs(tmpPiece) < 20)
            {
                historyMove += "pawn-";
                // Any two-square pawn move gives the en passant right, on its landing square.
                playerPassant = (Math.Abs(playerTo - playerFrom) == 20);
                passantSquare = (playerPassant) ? playerTo : (sbyte)0;
            }
            else if (Math.Abs(tmpPiece) > 20 && Math.Abs(tmpPiece) < 30)
            {
                historyMove += "knight-";
            }
            else if (Math.Abs(tmpPiece) > 30 && Math.Abs(tmpPiece) < 40)
            {
                historyMove += "bishop-";
            }
            else if (Math.Abs(tmpPiece) > 40 && Math.Abs(tmpPiece) < 50)
            {
                historyMove += "rook-";
            }
            else if (Math.Abs(tmpPiece) > 70 && Math.Abs(tmpPiece) < 90)
            {
                historyMove += "queen-";
            }
            else
            {
                historyMove += "king-";
            }
            historyMove = historyMove + mSplit[0] + "-" + tmpTo;

            if (board[playerTo] != 0)
            {
                WriteCapturedPiece(board[playerTo], playerTo);
            }

            board[playerTo] = tmpPiece;
            board[playerFrom] = 0;

            if (tmpPromotionToReplace != "none")
            {
                WriteCapturedPiece(board[playerTo], playerTo);
                board[playerTo] = GetRestoredPiece(tmpPromotionToReplace, tmpPiece > 0);
                restorePiece = ((tmpPiece <= 0) ? "black-" : "white-") + tmpPromotionToReplace + "-" + tmpTo;
            }

            if (mSplit[1].Contains("e.p."))
            {

                if (playerTo > 40 && playerTo < 50)
                {
                    WriteCapturedPiece(board[playerTo + 10], playerTo + 10);
                    board[playerTo + 10] = 0;
                }
                else if (playerTo > 70 && playerTo < 80)
                {
                    WriteCapturedPiece(board[playerTo - 10], playerTo - 10);
                    board[playerTo - 10] = 0;
                }
            }
        }

        if (gameTurn.Contains("hite"))
        {
            if (myColor.Equals(string.Empty))
            {
                gameTurn = "black";
            }
            else
            {
                gameTurn = (gameTurn.Contains("computer")) ? "black" : "computerBlack";
            }
        }
        else if (gameTurn.Contains("lack"))
        {
            if (myColor.Equals(string.Empty))
            {
                gameTurn = "white";
            }
            else
            {
                gameTurn = (gameTurn.Contains("computer")) ? "white" : "computerWhite";
            }
        }

        if (myColor == "computerBlack" || myColor == "computerWhite")
        {
            inCheck = playerMove.Contains("+");
        }
        else if (tmpPiece != 0)
        {
            PlayerCheck = playerMove.Contains("+");
        }

        if (inCheck || PlayerCheck)
        {
            if (board[playerTo] < 0)
            {
                GetKingPosition(System.Array.IndexOf(board, wKing));
                checkedSquare = kingPosition;
            }
            else
            {
                GetKingPosition(System.Array.IndexOf(board, bKing));
                checkedSquare = kingPosition;
            }
        }
    }

    /// <summary>
    /// Clears my move.
    /// </summary>
    public bool ClearMyMove()
    {
        moveFrom = String.Empty;
        moveTo = String.Empty;
        castleFrom = String.Empty;
        castleTo = String.Empty;

        return true;
    }

    /// <summary>
    /// Gets the restored piece from the array.
    /// </summary>
    /// <returns>The restored piece in array.</returns>
    /// <param name="piece">Piece type.</param>
    /// <param name="isWhite">If set to <c>true</c> is white.</param>
    public sbyte GetRestoredPiece(string piece, bool isWhite)
    {
        int tmpRestoredPiece = 0;
        if (piece == "pawn")
        {
            tmpRestoredPiece = (!isWhite) ? -11 : 11;
        }
        if (piece == "knight")
        {
            tmpRestoredPiece = (!isWhite) ? -21 : 21;
        }
        if (piece == "bishop")
        {
            tmpRestoredPiece = (!isWhite) ? -31 : 31;
        }
        if (piece == "rook")
        {
            tmpRestoredPiece = (!isWhite) ? -41 : 41;
        }
        if (piece == "queen")
        {
            tmpRestoredPiece = (!isWhite) ? -80 : 80;
        }

        while(System.Array.IndexOf(board, (sbyte)tmpRestoredPiece) != -1)
        {
            tmpRestoredPiece = (isWhite) ? tmpRestoredPiece + 1 : tmpRestoredPiece - 1;
        }
                
        return (sbyte)tmpRestoredPiece;
    }

    public int GetPieceAt(int coordX, int coorY)
    {
        sbyte tmpPiece = board[91 - 10 * coorY + coordX];

        int outVal = 0;
        if (tmpPiece > 0)
        {
            if (tmpPiece < 20)
            {
                outVal = 1;
            }
            else if (tmpPiece < 30)
            {
                outVal = 3;
            }
            else if (tmpPiece < 40)
            {
                outVal = 4;
            }
            else if (tmpPiece < 50)
            {
                outVal = 2;
            }
            else if (tmpPiece < 90)
            {
                outVal = 5;
            }
            else
            {
                outVal = 6;
            }
        }
        else if (tmpPiece < 0)
        {
            if (tmpPiece > -20)
            {
                outVal = 7;
            }
            else if (tmpPiece > -30)
            {
                outVal = 9;
            }
            else if (tmpPiece > -40)
            {
                outVal = 10;
            }
            else if (tmpPiece > -50)
            {
                outVal = 8;
            }
            else if (tmpPiece > -90)
            {
                outVal = 11;
            }
            else
            {
                outVal = 12;
            }
        }
        return outVal;
    }

    // Predicate delegates and LAMBDAS:

    /// <summary>
    /// White piece collector.
    /// </summary>
    /// <param name="square">The board square being analyzed.</param>
    /// <returns><c>true</c>, if the square is not a board or a border, <c>false</c> otherwise.</returns>
    private bool WhitePieceCollection(sbyte square)
    {
        return (square != 99 && square > 0);
    }

    /// <summary>
    /// Black piece collector.
    /// </summary>
    /// <param name="square">The board square being analyzed.</param>
    /// <returns><c>true</c>, if the square is not a board or a border, <c>false</c> otherwise.</returns>
    private bool BlackPieceCollection(sbyte square)
    {
        return (square != 99 && square < 0);
    }

    private bool BestNode(TreeNode node)
    {
        if (node.NodeValue == bestPlay)
        {
            return true;
        }
        return false;
    }


    /// <summary>
    /// Writes the captured piece on a board square as a string
    /// with its coordinates. i.e.: white-pawn-a2
    /// </summary>
    /// <param name="thePiece">The captured piece.</param>
    /// <param name="pieceAtPos">The piece game square.</param>
    private void WriteCapturedPiece(sbyte thePiece, int pieceAtPos)
    {
        captureData = (thePiece >= 0) ? "white-" : "black-";
        if (Math.Abs(thePiece) < 20)
        {
            captureData += "pawn-";
        }
        else if (Math.Abs(thePiece) < 30)
        {
            captureData += "knight-";
        }
        else if (Math.Abs(thePiece) < 40)
        {
            captureData += "bishop-";
        }
        else if (Math.Abs(thePiece) < 50)
        {
            captureData += "rook-";
        }
        else if (Math.Abs(thePiece) < 90)
        {
            captureData += "queen-";
        }
        else
        {
            captureData += "king-";
        }

        int tmpX = pieceAtPos / 10;
        int tmpY = pieceAtPos % 10;
        captureData = captureData + ((char)(96 + tmpY)).ToString() + (10 - tmpX).ToString();
    }

    /// <summary>
    /// Gets the state of the board and possible movements as a state given as a string
    /// in the form:
    /// board*wKing*bKing* with values separated by a comma "," and the whole string
    /// divided by asterisks "*".
    /// An array access is O(1).
    /// 
    /// board*bbbbbbbbbb,bbbttttttbb,bbbbbbbbbbb,bbbbbbbbbbbb... etc. where b is border, t is piece.
    /// wKingCastle*true,true,true
    /// bKingCastle*true,true,true
    /// </summary>
    /// <returns>The state string.</returns>
    public string GetStateAsString()
    {
        string state = string.Empty;

        for (int i = 0; i < 120; i++)
        {
            state += board[i].ToString();
            if (i != 119)
                state += ",";
        }
        state += "*";

        for (int i = 0; i < 3; i++)
        {
            state += wKingCastle[i].ToString();
            if (i != 2)
                state += ",";
        }
        state += "*";

        for (int i = 0; i < 3; i++)
        {
            state += bKingCastle[i].ToString();
            if (i != 2)
                state += ",";
        }

        return state;
    }

    /// <summary>
    /// Fills the state with string specified according to the form it
    /// was exported before stating wPieces, bPieces, wKingPos and bKingPos.
    /// </summary>
    /// <param name="strBoard">String board.</param>
    /// <param name="strWhiteCastle">String white castle.</param>
    /// <param name="strBlackCastle">String black castle.</param>
    /// <param name="inPassant">String passant.</param>
    /// <param name="isCheck">If set to <c>true</c> is check.</param>
    /// <param name="turn">The color in turn.</param>
    /// <param name="againstComputer">If set to <c>true</c> against the computer.</param>
    public void FillStateWithString(string strBoard, string 
	strWhiteCastle, string strBlackCastle, string inPassant, bool isCheck, 
	string turn, bool againstComputer)
    {
        string[] tmp = strBoard.Split(',');
        for (int i = 0; i < 120; i++)
        {
            board[i] = Convert.ToSByte(tmp[i]);
        }
        tmp = strWhiteCastle.Split(',');
        for (int i = 0; i < 3; i++)
        {
            wKingCastle[i] = Convert.ToBoolean(tmp[i]);
        }
        tmp = strBlackCastle.Split(',');
        for (int i = 0; i < 3; i++)
        {
            bKingCastle[i] = Convert.ToBoolean(tmp[i]);
        }
		
		isAgainstComputer = againstComputer;
        gameTurn = turn;
		if(againstComputer) {
			// COMPUTER'S PERSPECTIVE
			if(turn == "computerWhite" || turn == "computerBlack") {
				// COMPUTER'S TURN:
				passantSquare = System.Convert.ToSByte(inPassant);
				playerPassant = (passantSquare != 0);
				inCheck = isCheck;
				myColor = turn; 
				if(inCheck) {
					if(turn == "computerWhite") {
						GetKingPosition(System.Array.IndexOf(board, wKing));
						checkedSquare = kingPosition;
					} else {
						GetKingPosition(System.Array.IndexOf(board, bKing));
						checkedSquare = kingPosition;
					}                    
				}
			} else {
				// PLAYER'S TURN
                playerCheck = isCheck;
                inCheck = isCheck;
				myColor = (turn == "white") ? "computerBlack" : "computerWhite";
				if(playerCheck) {
					if(turn == "white") {
						GetKingPosition(System.Array.IndexOf(board, wKing));
						checkedSquare = kingPosition;
					} else {
						GetKingPosition(System.Array.IndexOf(board, bKing));
						checkedSquare = kingPosition;
					}
				}
			}
		} else {
			// PLAYER VS PLAYER PERSPECTIVE
			passantSquare = System.Convert.ToSByte(inPassant);
			playerPassant = (passantSquare != 0);
			playerCheck = isCheck;        
            inCheck = isCheck;
			if(playerCheck) {
				if(turn == "white") {
                    myColor = "computerBlack";
					GetKingPosition(System.Array.IndexOf(board, wKing));
					checkedSquare = kingPosition;
				} else {
                    myColor = "computerWhite";
					GetKingPosition(System.Array.IndexOf(board, bKing));
					checkedSquare = kingPosition;
				}
                myColor = "";
			}
		}

        isLoaded = true;
    }
    
    private string GetPieceInitial(sbyte thePiece)
    {
        if (Math.Abs(thePiece) < 30 && Math.Abs(thePiece) > 20)
        {
            return "N";
        }
        else if (Math.Abs(thePiece) < 40 && Math.Abs(thePiece) > 30)
        {
            return "B";
        }
        else if (Math.Abs(thePiece) < 50 && Math.Abs(thePiece) > 40)
        {
            return "R";
        }
        else if (Math.Abs(thePiece) < 90 && Math.Abs(thePiece) > 70)
        {
            return "Q";
        }
        else if (Math.Abs(thePiece) == 90)
        {
            return "K";
        }
        else
        {
            return "P";
        }
    }

    /// <summary>
    /// Updates the board from moves.
    /// Developed as a SAN parser.
    /// </summary>
    /// <returns>An array of pieces movement for each color, in algebraic notation.</returns>
    /// <param name="sanMoves">SAN move collection.</param>
    public string[] UpdateBoardFromMoves(string[] sanMoves)
    {
        // for use of validation of pieces and origin coordinates
        int xGoBack = 0;
        char dualPawnAn = '0';
        sbyte posAttrs = 0;
        sbyte posTarget = 0;
        string pieceTarget = String.Empty;
        char pieceMove = 'P';
        bool validMov = false;
        List<string> parseConfirmation = new List<string>();
        string parseSan = String.Empty;
        bool parsePassant = false;
        bool isPromotion = false;
        // The landing square of the last pawn double step, for the next move's en passant.
        sbyte readPassant = 0;

        internalTreeDepth = 4;
        string data = String.Empty;

        for (int i = 0; i < sanMoves.Length; i++)
        {
            posAttrs = 0;
            posTarget = 0;
            validMov = false;
            parsePassant = false;
            isPromotion = false;
            data = String.Empty;

            if (sanMoves[i].Contains("O-O-O"))
            {
                if (i % 2 == 0)
                {
                    board[93] = board[95];
                    board[95] = 0;
                    board[94] = board[91];
                    board[91] = 0;
                    validMov = true;
                    parseSan = sanMoves[i];
                    wKingCastle[1] = false;
                    wKingCastle[0] = false;
                }
                else
                {
                    board[23] = board[25];
                    board[25] = 0;
                    board[24] = board[21];
                    board[21] = 0;
                    validMov = true;
                    parseSan = sanMoves[i];
                    bKingCastle[1] = false;
                    bKingCastle[0] = false;
                }
            }
            else if (sanMoves[i].Contains("O-O"))
            {
                if (i % 2 == 0)
                {
                    board[97] = board[95];
                    board[95] = 0;
                    board[96] = board[98];
                    board[98] = 0;
                    validMov = true;
                    parseSan = sanMoves[i];
                    wKingCastle[1] = false;
                    wKingCastle[2] = false;
                }
                else
                {
                    board[27] = board[25];
                    board[25] = 0;
                    board[26] = board[28];
                    board[28] = 0;
                    validMov = true;
                    parseSan = sanMoves[i];
                    bKingCastle[1] = false;
                    bKingCastle[2] = false;
                }
            }
            else
            {
                // a2xb3 d6xg3e.p. c0xd8=Q a6xg6=R d2-d3 h3-d4+ g2-g3++ a8-g8#
                myColor = (i % 2 != 0) ? "computerWhite" : "computerBlack";
                xGoBack = sanMoves[i].Length - 1;
                if (xGoBack > -1)
                {
                    if (sanMoves[i][xGoBack] == '+' || sanMoves[i][xGoBack] == '#')
                        xGoBack--;
                }

                if (xGoBack < 1)
                {
                    Debug.Log(xGoBack);
                    throw new System.Exception("Illegal Move");
                }

                dualPawnAn = '0';
                if (sanMoves[i][xGoBack - 1] == '=')
                {
                    dualPawnAn = sanMoves[i][xGoBack];
                    xGoBack = xGoBack - 2;
                }

                if (xGoBack > 1 && sanMoves[i][xGoBack - 1] == 'p' && sanMoves[i][xGoBack] == '.')
                {
                    parsePassant = true;
                    xGoBack = xGoBack - 4;
                }

                if (xGoBack < 1
                    || sanMoves[i][xGoBack - 1] < 'a'
                    || sanMoves[i][xGoBack - 1] > 'h'
                    || sanMoves[i][xGoBack] < '1'
                    || sanMoves[i][xGoBack] > '8')
                {
                    Debug.Log(xGoBack);
                    throw new System.Exception("Illegal Move");
                }
                pieceTarget = sanMoves[i].Substring(xGoBack - 1, 2);
                posTarget = Convert.ToSByte(((10 - (int)char.GetNumericValue(pieceTarget, 1)).ToString()) 
                	+ ((pieceTarget[0]) - 96).ToString());

                xGoBack = xGoBack - 2;
                if (xGoBack > -1 && sanMoves[i][xGoBack] == 'x')
                {
                    isPromotion = true;
                    xGoBack = xGoBack - 1;
                }

                if (xGoBack > -1 && sanMoves[i][xGoBack] >= '1' && sanMoves[i][xGoBack] <= '8')
                {
                    posAttrs += (sbyte)(100 - Convert.ToSByte(sanMoves[i][xGoBack].ToString()) * 10);
                    xGoBack--;
                }
                if (xGoBack > -1 && sanMoves[i][xGoBack] >= 'a' && sanMoves[i][xGoBack] <= 'h')
                {
                    posAttrs += Convert.ToSByte(sanMoves[i][xGoBack] - 96);
                    xGoBack--;
                }

                pieceMove = 'P';
                if (xGoBack > -1)
                {
                    pieceMove = sanMoves[i][xGoBack];
                    xGoBack--;
                }

                rootNode = new TreeNode();
                rootNode.IsCheckNode = false;
                rootNode.MoveTo = 0;
                rootNode.MoveFrom = 0;
                rootNode.SqPassant = readPassant;

                GenerateMoveBranchesFromLevel(1, false, rootNode);
                for (int j = 0; j < rootNode.Children.Count; j++)
                {
                    if (posTarget == rootNode.Children[j].MoveTo)
                    {
                        if (posAttrs % 10 == 0 || posAttrs % 10 == rootNode.Children[j].MoveFrom % 10)
                        {
                            if (posAttrs / 10 == 0 || posAttrs / 10 == rootNode.Children[j].MoveFrom / 10)
                            {
                                if (GetPieceInitial(board[rootNode.Children[j].MoveFrom])[0] == pieceMove)
                                {
                                    if (board[rootNode.Children[j].MoveTo] != 0)
                                    {
                                        data = GetPieceInitial(board[rootNode.Children[j].MoveTo]);
                                        data = (!data.Equals("P")) ? data : String.Empty;
                                    }
                                    // A pawn that lands on an empty square of another file takes en
                                    // passant the pawn on the root's en passant square, and is
                                    // written with "e.p." even where the SAN left it out.
                                    else if (pieceMove == 'P' && rootNode.Children[j].MoveTo % 10 != rootNode.Children[j].MoveFrom % 10)
                                    {
                                        board[rootNode.SqPassant] = (sbyte)setPieces.board;
                                        parsePassant = true;
                                    }
                                    readPassant = rootNode.Children[j].SqPassant;
                                    board[rootNode.Children[j].MoveTo] = board[rootNode.Children[j].MoveFrom];
                                    board[rootNode.Children[j].MoveFrom] = (sbyte)setPieces.board;
                                    parseSan = ((pieceMove == 'P') ? String.Empty : pieceMove.ToString())
                                        + ((char)(96 + rootNode.Children[j].MoveFrom % 10)).ToString()
                                        + (10 - rootNode.Children[j].MoveFrom / 10).ToString() + "-";
                                    parseSan = parseSan + ((isPromotion) ? "x" + data : String.Empty)
                                        + ((char)(96 + posTarget % 10)).ToString()
                                        + (10 - posTarget / 10).ToString()
                                        + ((parsePassant) ? "e.p." : String.Empty)
                                        + ((dualPawnAn == '0') ? String.Empty : dualPawnAn.ToString())
                                        + ((sanMoves[i].Contains("+")) ? "+" : String.Empty)
                                        + ((sanMoves[i].Contains("#")) ? "#" : String.Empty);


                                    if (dualPawnAn != '0')
                                    {
                                        if (dualPawnAn == 'Q')
                                        {
                                            board[rootNode.Children[j].MoveTo] = 
                                                ((board[rootNode.Children[j].MoveTo] > 0) ?
                                                (sbyte)(80 + promotionID--) :
                                                (sbyte)(-80 - promotionID--));
                                        }
                                        else if (dualPawnAn == 'B')
                                        {
                                            board[rootNode.Children[j].MoveTo] =
                                                (board[rootNode.Children[j].MoveTo] > 0) ?
                                                (sbyte)(30 + promotionID--) :
                                                (sbyte)(-30 - promotionID--);
                                        }
                                        else if (dualPawnAn == 'N')
                                        {
                                            board[rootNode.Children[j].MoveTo] =
                                                (board[rootNode.Children[j].MoveTo] > 0) ?
                                                (sbyte)(20 + promotionID--) :
                                                (sbyte)(-20 - promotionID--);
                                        }
                                        else if (dualPawnAn == 'R')
                                        {
                                            board[rootNode.Children[j].MoveTo] =
                                                (board[rootNode.Children[j].MoveTo] > 0) ?
                                                (sbyte)(40 + promotionID--) :
                                                (sbyte)(-40 - promotionID--);
                                        }
                                    }

                                    validMov = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            if (!validMov)
            {
                Debug.Log("ooops!");
                Debug.Log(sanMoves[i]);
                Debug.Log(i);
                throw new System.Exception("Illegal Move");
            }

            parseConfirmation.Add(parseSan);
        }

        if (parseConfirmation != null && parseConfirmation.Count > 0)
        {
            if (parseConfirmation[parseConfirmation.Count - 1].Contains("+")
                || parseConfirmation[parseConfirmation.Count - 1].Contains("#"))
            {
                if (parseConfirmation.Count % 2 != 0)
                {
                    GetKingPosition(System.Array.IndexOf(board, bKing));
                }
                else
                {
                    GetKingPosition(System.Array.IndexOf(board, wKing));
                }
                checkedSquare = kingPosition;
                inCheck = true;
                playerCheck = true;
            }
        }

        myColor = String.Empty;
        return parseConfirmation.ToArray();
    }

    /// <summary>
    /// Stops the thread completely.
    /// </summary>
    public void StopThread()
    {
        if (evalThread != null)
        {
            evalThread.Abort();
        }
    }
}
