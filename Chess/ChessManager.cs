using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The board: lays the engine's pieces on the squares when the Game screen opens, starts the
/// computer when it is to move, and brings back, promotes and ghosts pieces for the engine.
/// </summary>
[Serializable]
public class ChessManager : MonoBehaviour
{
    [NonSerialized]
    public static bool turnComplete = true;
    [NonSerialized]
    public static bool isPromotion;
    /// <summary>
    /// File letters by index, so file 1 is "a"; with a rank they make a square's name.
    /// </summary>
    [NonSerialized]
    public static string[] lettersCood = new string[8]{"a", "b", "c", "d", "e", "f", "g", "h"};

    public string selectedSquare;
    public string onlineMessage = string.Empty;
    public GameObject promotedPiece;
    public string promotedSq;

    private ChessRepo repo;
    // The history moves whose ghosts were made, so each gets one ghost.
    private string ghostMove = string.Empty;
    private string ghostCastleMove = string.Empty;

    public virtual void Start()
    {
        repo = GetComponent(typeof(ChessRepo)) as ChessRepo;

        // Beginner searches 2 plies, Intermediate 3, Advanced the engine's default 4 and Expert 5.
        GUISettingss.chessEngine.treeDepth = GUISettingss.selectionLevel + 2;

        for (int x = 0; x < 8; x++)
            for (int y = 0; y < 8; y++)
            {
                Transform square = transform.Find(lettersCood[x] + (y + 1));
                // Drag mode marks squares with SquareControl, tap mode takes taps with SquareControlClick.
                ((SquareControl)square.GetComponent(typeof(SquareControl))).enabled = GUISettingss.dragnDrop;
                ((SquareControlClick)square.GetComponent(typeof(SquareControlClick))).enabled = !GUISettingss.dragnDrop;
                int piece = GUISettingss.chessEngine.GetPieceAt(x, y);
                if (piece != 0)
                    MakePiece(piece, square.name);
            }

        selectedSquare = null;
        isPromotion = false;
        turnComplete = true;
        GUISettingss.gameReady = true;

        // GameMonitor starts the computer only after a move, so it is started here when it opens the game.
        if (GUISettingss.chessEngine.GameTurn.Contains("computer"))
            StartCoroutine(StartComputer());
    }

    public virtual IEnumerator StartComputer()
    {
        yield return new WaitForSeconds(.75f);
        GUISettingss.chessEngine.CalculateMyMove();
    }

    public virtual void Update()
    {
        // The engine asks for pieces back on undo and redo as "colour-type-square".
        if (!GUISettingss.chessEngine.restorePiece.Equals(string.Empty))
        {
            RestorePiece(GUISettingss.chessEngine.restorePiece);
            GUISettingss.chessEngine.restorePiece = string.Empty;
        }
        if (!GUISettingss.chessEngine.restorePawnPiece.Equals(string.Empty))
        {
            RestorePiece(GUISettingss.chessEngine.restorePawnPiece);
            GUISettingss.chessEngine.restorePawnPiece = string.Empty;
        }

        // A ghost glides over each history move ("colour-type-from-to") while the piece jumps.
        if (GUISettingss.chessEngine.historyMove != ghostMove)
        {
            ghostMove = GUISettingss.chessEngine.historyMove;
            if (!ghostMove.Equals(string.Empty))
                GUISettingss.replayPiece = MakeGhost(ghostMove);
        }
        if (GUISettingss.chessEngine.historyCastleMove != ghostCastleMove)
        {
            ghostCastleMove = GUISettingss.chessEngine.historyCastleMove;
            if (!ghostCastleMove.Equals(string.Empty))
                GUISettingss.replayCastlePiece = MakeGhost(ghostCastleMove);
        }
    }

    /// <summary>
    /// The player's choice in the Promote Pawn window: the pawn becomes that piece and the engine is told.
    /// </summary>
    public virtual void PromotePawn(string name)
    {
        isPromotion = false;
        ReplacePromotedPiece(name);
        GUISettingss.chessEngine.PromotePlayerPawn(promotedSq + "-" + name);
        // An online move waits for the choice and carries it.
        if (!onlineMessage.Equals(string.Empty))
            onlineMessage += "-" + name;
    }

    /// <summary>
    /// The piece the engine was given (iPromote): the computer's own choice, which the engine has
    /// already made, or the online opponent's, which the engine is told here.
    /// </summary>
    public virtual void PromoteComputerPawn(string name)
    {
        ReplacePromotedPiece(name);
        if (!GUISettingss.chessEngine.isAgainstComputer)
            GUISettingss.chessEngine.PromotePlayerPawn(promotedSq + "-" + name);
    }

    private void ReplacePromotedPiece(string name)
    {
        string colour = promotedPiece.name[0] == 'w' ? "white" : "black";
        Destroy(promotedPiece);
        promotedPiece = MakePiece(PieceIndex(colour, name), promotedSq);
    }

    private void RestorePiece(string piece)
    {
        string[] data = piece.Split('-');
        MakePiece(PieceIndex(data[0], data[1]), data[2]);
    }

    private GameObject MakeGhost(string move)
    {
        string[] data = move.Split('-');
        GameObject ghostPrefab = repo.GetGhostSet(GUISettingss.selectionSet)[PieceIndex(data[0], data[1]) - 1];
        GameObject ghost = (GameObject)Instantiate(ghostPrefab, transform.Find(data[2]).position, ghostPrefab.transform.rotation);
        GhostPieceControl control = (GhostPieceControl)ghost.GetComponent(typeof(GhostPieceControl));
        control.strFrom = data[2];
        control.strTo = data[3];
        return ghost;
    }

    /// <summary>
    /// The engine's piece number (ChessClassicEngine.setPieces) of a colour and type such as "white" and "knight".
    /// </summary>
    private static int PieceIndex(string colour, string type)
    {
        return (int)Enum.Parse(typeof(ChessClassicEngine.setPieces), colour[0] + type.Substring(0, 1).ToUpper() + type.Substring(1));
    }

    /// <summary>
    /// A piece of the board set, its prefabs in the order of ChessClassicEngine.setPieces, on a square.
    /// </summary>
    private GameObject MakePiece(int piece, string square)
    {
        GameObject prefab = repo.GetChessSet(GUISettingss.selectionSet)[piece - 1];
        GameObject newPiece = (GameObject)Instantiate(prefab, transform.Find(square).position, prefab.transform.rotation);
        // PieceControl reads its colour and type from this name, such as wKnight.
        newPiece.name = ((ChessClassicEngine.setPieces)piece).ToString();
        // In tap mode a tap goes through the piece to its square.
        newPiece.collider.enabled = GUISettingss.dragnDrop;
        return newPiece;
    }
}
