using System.Linq;
using UnityEngine;
using Application = UnityEngine.Application;

/// <summary>
/// Draws the player labels, promotion window, save prompt and move list, all in a virtual space
/// GUISettingss.widthLimit units wide.
/// </summary>
public class GameGUI : MonoBehaviour
{
    #region variables
    #region public
    public GUIStyle playe1Style;
    public GUIStyle playe2Style;
    public GUISkin skinleft;           // Left half of the transparent keypad
    public GUISkin skinright;          // Right half of the transparent keypad
    public GUISkin skinAlone;          // For popup windows
    public GUISkin skinRest;           // green colored skin (windows)
    public GUISkin skinTop;            // For the top of the transparent keyboard
    public GUISkin skinMiddle;         // For the middle of the transparent keyboard
    public GUISkin skinBottom;         // For the bottom of the transparent keyboard

    #endregion

    #region private
    private Rect windowRect;           // For promoting pawns to other items
    private Rect saveWindowRect;      // For the saving window graphics
    private Rect PlayWindowRect;      // For the movement history
    private ChessManager manager;
    private bool isWhite;               // Used for changing the text color for player1 and player2
    private int minutes;                // Player time in minutes
    private int seconds;                // Player time in seconds
    private Vector2 scrollPos;          // Scroll value 
    private bool isWindows;             // Checks for windows or iphone size
    private int counter;
    private bool listReady;            // Check for pupolating the list
    private GameMonitor monitor;
    private PlayStorage storage;
    private string nameOfFile;         // Name the game is saved under
    private string nameOfGame;
    private int nameIndex;
    private float labelLowerLimit;
    private bool allowText;
    #endregion
    #endregion


    /// <summary>
    /// Called when scene starts
    /// </summary>
    public void Start()
    {
        isWindows = Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor;
        manager = (ChessManager)GameObject.Find("ChessBoard").GetComponent(typeof(ChessManager));
        monitor = (GameMonitor)GameObject.Find("Monitor").GetComponent(typeof(GameMonitor));
        
        playe1Style.normal.textColor = Color.grey;
        playe2Style.normal.textColor = Color.grey;
        scrollPos = Vector2.zero;
        labelLowerLimit = 130;
        // Set once, so the move list stays where it is dragged.
        PlayWindowRect = new Rect(GUISettingss.widthLimit - 270, 80, 250, 330);

        // Mode 0 saves under whichever player is not "Computer", mode 1 under player1, mode 2
        // under GUIQuabetix.username; any other mode leaves nameOfFile null.
        if (GUISettingss.selectionMode == 0)       nameOfFile = GUISettingss.player1.Equals("Computer") ? GUISettingss.player2 : GUISettingss.player1;
        else if (GUISettingss.selectionMode == 1)  nameOfFile = GUISettingss.player1;
        else if (GUISettingss.selectionMode == 2)  nameOfFile = GUIQuabetix.username;

        // An odd number of recorded moves means Black is to move, so isWhite starts true and the
        // first Update repaints the labels for Black's turn.
        if (GUISettingss.sanPlayList != null) isWhite = !(GUISettingss.sanPlayList.length % 2 == 0);

        if (GUISettingss.selectionMode == 1)
        {
            // In mode 1 the move list opens only for a loaded match; every other mode starts it
            // hidden and clears the loaded flag.
            allowText = GUISettingss.isLoadedMatch;
        }
        else
        {
            allowText = false;
            GUISettingss.isLoadedMatch = false;
        }
    }

    /// <summary>
    /// Called every frame update
    /// </summary>
    public void Update()
    {
        // Partial matches on "hite" and "lack" avoid depending on the capitalisation of GameTurn;
        // the styles are repainted only when the turn changes.
        if (!isWhite && GUISettingss.chessEngine.GameTurn.Contains("hite"))
        {
            playe1Style.normal.textColor = Color.white;
            playe2Style.normal.textColor = Color.grey;
            isWhite = true;
        }
        else if (isWhite && GUISettingss.chessEngine.GameTurn.Contains("lack"))
        {
            playe1Style.normal.textColor = Color.grey;
            playe2Style.normal.textColor = Color.white;
            isWhite = false;
        }

        if (GUISettingss.playList.length > 0)
        {
            // Rows are whole move pairs, so 5 plies give 3 rows; the scroll position is recomputed
            // only when the row count changes.
            if (counter != Mathf.CeilToInt(GUISettingss.playList.length * 0.5f))
            {
                counter = Mathf.CeilToInt(GUISettingss.playList.length * 0.5f);
                // Six rows fit in the 140-unit viewport; each extra row adds 21 units, so 8 rows
                // scroll to 42 and stretch the content to 172.
                if (counter > 6)
                {
                    scrollPos.y = (counter - 6) * 21;
                    labelLowerLimit = 130 + (counter - 6) * 21;
                }
                else
                {
                    scrollPos.y = 0;
                    labelLowerLimit = 130;
                }
            }
        }

        if (Input.touchCount == 1)
        {
            // A double tap toggles the move list, but not while a piece is being dragged, so
            // dropping a piece does not open or close it.
            if (Input.GetTouch(0).tapCount == 2)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Ended && !PieceControl.grabbed)
                {
                    allowText = !allowText;
                }
            }
        }
    }

    /// <summary>
    /// Called for drawing GUI
    /// </summary>
    public void OnGUI()
    {
        // Scales both axes by Screen.width / widthLimit, so every rect below is in virtual units;
        // e.g. with a limit of 800 on a 1600-wide screen each unit is two pixels.
        GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.AngleAxis(0, new Vector3(0, 1, 0)), new Vector3(1f * Screen.width / GUISettingss.widthLimit, 1f * Screen.width / GUISettingss.widthLimit, 1));
        int screenWidth = GUISettingss.widthLimit;
        // Virtual height keeps the screen aspect ratio: 1600x900 with a limit of 800 gives 450.
        int heightLimit = (GUISettingss.widthLimit * Screen.height / Screen.width);
        // The promotion and save rects are rebuilt every frame; the move list's is set in Start.
        windowRect       = new Rect(20, 80, 160, 300);
        saveWindowRect   = new Rect(screenWidth * 0.5f - 200, heightLimit * 0.5f - 95, 400, 190);
        GUI.skin = null;
        ////Player name and time labels
        GUI.Label(new Rect(10, heightLimit - 45, 250, 40), GUISettingss.player1 + "\n" + FormatTime(GUISettingss.playTimes[0]), playe1Style);
        GUI.Label(new Rect(screenWidth - 260, heightLimit - 45, 250, 40), GUISettingss.player2 + "\n" + FormatTime(GUISettingss.playTimes[1]), playe2Style);

        // Setting slighlty transparent skin as default
        GUI.skin = skinRest;
        if (ChessManager.isPromotion) windowRect = GUI.Window(0, windowRect, PromotePawn, "Promote Pawn");

        if (GUISettingss.isSaving)       saveWindowRect = GUI.Window(3, saveWindowRect, SaveGame, "Save Game");

        //// Displays the movement list as a separate window
        GUI.skin = skinRest;
        if (allowText) PlayWindowRect = GUI.Window(1, PlayWindowRect, DisplayPlays, "Move List");
    }

    /// <summary>
    /// This function enables the window for promoting pawns when found.
    /// </summary>
    /// <param name="windowID"></param>
    public void PromotePawn(int windowID)
    {
        //// Changing the Skin to usual colors, other skins automatically loaded in windows
        GUI.skin = skinAlone;

        // The four buttons are 60 tall and spaced 65 apart, filling the 300-unit promotion window.
        if (GUI.Button(new Rect(10, 30, 140, 60), "Queen")) manager.PromotePawn("queen");
		if (GUI.Button(new Rect(10, 95, 140,  60), "Knight")) manager.PromotePawn("knight");
		if (GUI.Button(new Rect(10, 160, 140, 60), "Rook"  )) manager.PromotePawn("rook");
		if (GUI.Button(new Rect(10, 225, 140, 60), "Bishop")) manager.PromotePawn("bishop");
    }

    /// <summary>
    /// This function adds click functionality to the pane. Also, disables clicking history buttons on 
    /// board update. 
    /// </summary>
    /// <param name="windowID"></param>
    public void DisplayPlays(int windowID)
    {
        scrollPos = GUI.BeginScrollView(new Rect(5, 35, 240, 140), scrollPos, new Rect(0, 0, 200, labelLowerLimit));
        GUI.Label(new Rect(0, 0, 180, labelLowerLimit), GUISettingss.printedList);
        GUI.EndScrollView();

        // History buttons work only between turns; in mode 2 they also wait for the navigation and
        // the engine to report finished.
        GUI.enabled = ChessManager.turnComplete && monitor.canMoveHistory && (GUISettingss.selectionMode != 2 || GUISettingss.selectionMode == 2 && GUINavegation.finished && GUISettingss.chessEngine.IsFinished);

        GUI.skin = skinleft;
        if (GUI.Button(new Rect(45, 180, 80, 60), "Prev")) monitor.StartCoroutine(monitor.UndoPlay());

        GUI.skin = skinright;
        if (GUI.Button(new Rect(125, 180, 80, 60), "Next")) monitor.StartCoroutine(monitor.RedoPlay());

        // Save needs a finished game, not the history lock that mate and stalemate set, plus
        // GUISettingss.canSave, and in every mode requires a finished engine.
        GUI.enabled = ChessManager.turnComplete && GUINavegation.finished && GUISettingss.chessEngine.IsFinished && GUISettingss.canSave;
        GUI.skin = skinAlone;
        if (GUI.Button(new Rect(40, 260, 80, 60), "Save")) GUISettingss.isSaving = true;

        // Re-enabled so Close always works, even when the buttons above are greyed out.
        GUI.enabled = true;
        if (GUI.Button(new Rect(130, 260, 80, 60), "Close")) allowText  = false;

        // Called last so the buttons above get their clicks before the drag area.
        GUI.DragWindow();
    }

    //The Time remaining
    public string FormatTime(float timer)
    {
        // Truncates rather than rounds: 125.9 seconds shows as 02:05.
        minutes = (int)(timer / 60);
        seconds = (int)(timer % 60);
        return $"{minutes:00}:{seconds:00}";
    }

    /// <summary>
    /// This function adds functionality to the save button.
    /// </summary>
    /// <param name="windowID"></param>
    public void SaveGame(int windowID)
    {
        GUI.Label(new Rect(20, 40, 380, 40), "Do you want to save the current game?");
        //// Changing the Skin to usual colors, other skins automatically loaded in windows
        GUI.skin = skinAlone;
        if (GUI.Button(new Rect(90, 110, 100, 60), "Yes")) SaveToFile();
        if (GUI.Button(new Rect(210, 110, 100, 60), "No")) GUISettingss.isSaving = false;
    }

    /// <summary>
    /// Gets a PlayStorage class instance from the chess engine and saves the current game state. 
    /// </summary>
    public void SaveToFile()
    {
        // The move number is whole pairs plus one, so 5 plies store 3.
        storage = new PlayStorage(GUISettingss.chessEngine.GetStateAsString(),
                                         (string[])GUISettingss.sanPlayList.ToBuiltin(typeof(string)),
                                         GUISettingss.chessEngine.isAgainstComputer,
                                         GUISettingss.chessEngine.myColor,
                                         GUISettingss.chessEngine.GameTurn.Contains("hite"),
                                         GUISettingss.chessEngine.passantSquare,
                                         GUISettingss.chessEngine.IdleMoveCounter,
                                         GUISettingss.playList.length / 2 + 1);

        storage.player1 = GUISettingss.player1;
        storage.player2 = GUISettingss.player2;
        storage.round = GUISettingss.round;
        storage.SaveGameState(nameOfFile);
        // Clearing the flag closes the prompt on the next OnGUI.
        GUISettingss.isSaving = false;
    }
}
