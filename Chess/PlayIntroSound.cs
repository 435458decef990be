/*
 * Restores a saved chess session from PlayerPrefs into the static GUISettingss fields, then
 * switches to the "Game" scene. Start seeds the ChessGames folder with the bundled player PGN
 * files, reads every saved setting, and normalises player names, colours and selection mode. It
 * then builds a ChessClassicEngine from the saved board string and rebuilds the move lists through
 * PopulatePlayList. The game scene is loaded a tenth of a second later, and OnGUI shows a centred
 * logo and a "Loading..." label until then.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class PlayIntroSound : MonoBehaviour
{
    public Texture2D MyLogoTexture;
    public GUIStyle CustomText;

    /// <summary>
    /// Bundled assets; each is written out as "&lt;name&gt;.pgn" and its name is added to the top
    /// players list.
    /// </summary>
    public TextAsset[] players;
    private string filesPath;
    
    [NonSerialized]
    public static string gameversion = "3.0.1.2";

    public bool lite;
    public bool amzn;

    [NonSerialized]
    public static bool sLite;

    [NonSerialized]
    public static bool sAmzn;


    public virtual void Awake()
    {

    }

    public virtual void Start()
    {
        filesPath = Application.persistentDataPath + "/ChessGames";

        // Builds a '*'-terminated name list, for example assets A and B give "A*B*".
        GUISettingss.topPlayersList = String.Empty;
        foreach (var player in players)
            GUISettingss.topPlayersList += player.name + "*";

        // Files are copied only when the folder does not exist yet, so an existing folder is never
        // refreshed or filled in.
        if(!Directory.Exists(filesPath))
        {
                Directory.CreateDirectory(filesPath);
                foreach(var player in players)
                    File.WriteAllText(filesPath + "/" + player.name + ".pgn", player.text);
        }
        
        gameversion = "3.0.1.2";

        // The stored value must have at least three '*'-separated parts, because all three are
        // indexed when the engine is filled.
        GUISettingss.chessBoardState = PlayerPrefs.GetString("BoardState",
            "99,99,99,99,99,99,99,99,99,99,99,99,99,99,99,99,99,99,99,99,99,-41,-21,-31,-80,-90,-32,-22,-42,99,99,-11,-12,-13,-14,-15,-16,-17,-18,99,99,0,0,0,0,0,0,0,0,99,99,0,0,0,0,0,0,0,0,99,99,0,0,0,0,0,0,0,0,99,99,0,0,0,0,0,0,0,0,99,99,11,12,13,14,15,16,17,18,99,99,41,21,31,80,90,32,22,42,99,99,99,99,99,99,99,99,99,99,99,99,99,99,99,99,99,99,99,99,99*True,True,True*True,True,True");

        GUISettingss.chessPlayList = PlayerPrefs.GetString("PlayList", string.Empty);
        GUISettingss.chessSANPlayList = PlayerPrefs.GetString("SANPlayList", string.Empty);
        GUISettingss.chessPlayerTimes = PlayerPrefs.GetString("PlayerTimes", "0-0");
        GUISettingss.chessPassant = PlayerPrefs.GetString("Passant", "0");
        GUISettingss.chessTurn = PlayerPrefs.GetString("Turn", "white");
        GUISettingss.chessAgainstComputer = PlayerPrefs.GetString("AgainstComputer", "True");
        GUISettingss.chessCheck = PlayerPrefs.GetString("Check", "False");

        GUISettingss.selectionMode = PlayerPrefs.GetInt("SelectionMode", 0);
        GUISettingss.selectionSet = PlayerPrefs.GetInt("SelectionSet", 0);
        GUISettingss.selectionLevel = PlayerPrefs.GetInt("SelectionLevel", 0);
        GUISettingss.player1 = PlayerPrefs.GetString("Player1", "Player 1");
        GUISettingss.player2 = PlayerPrefs.GetString("Player2", "Computer");

        GUISettingss.volumeFX = PlayerPrefs.GetFloat("VolumeFX", 1.0f);
        GUISettingss.volumeBG = PlayerPrefs.GetFloat("VolumeBG", 0.5f);

        GUISettingss.dragnDrop = PlayerPrefs.GetInt("Drag", 0) == 1;
        GUISettingss.canSave = PlayerPrefs.GetInt("CanSave", 1) == 1;

        GUISettingss.colorSelection = PlayerPrefs.GetInt("PieceColor", 0);
        // Convert.ToSByte throws on text that is not a number or lies outside -128..127, and any
        // such value falls back to "0".
        try
        {
            Convert.ToSByte(GUISettingss.chessPassant);
        }
        catch { GUISettingss.chessPassant = "0"; }

        // Mode 2 throws away the restored game and resets it to defaults. Because it sets the mode
        // to 0, the mode-0 name check and the colour assignment below also run.
        if (GUISettingss.selectionMode == 2)
        {
            GUISettingss.chessBoardState = "99,99,99,99,99,99,99,99,99,99,99,99,99,99,99,99,99,99,99,99,99,-41,-21,-31,-80,-90,-32,-22,-42,99,99,-11,-12,-13,-14,-15,-16,-17,-18,99,99,0,0,0,0,0,0,0,0,99,99,0,0,0,0,0,0,0,0,99,99,0,0,0,0,0,0,0,0,99,99,0,0,0,0,0,0,0,0,99,99,11,12,13,14,15,16,17,18,99,99,41,21,31,80,90,32,22,42,99,99,99,99,99,99,99,99,99,99,99,99,99,99,99,99,99,99,99,99,99*True,True,True*True,True,True";
            GUISettingss.chessPlayList = string.Empty;
            GUISettingss.chessSANPlayList = string.Empty;
            GUISettingss.chessPlayerTimes = "0-0";
            GUISettingss.chessPassant = "0";
            GUISettingss.chessTurn = "white";
            GUISettingss.chessAgainstComputer = "True";
            GUISettingss.chessCheck = "False";
            GUISettingss.selectionMode = 0;
            GUISettingss.colorSelection = 0;
        }

        // Keeps the computer on the colour the human did not pick. For example, with colour 0,
        // player1 "Computer" and player2 "Player 1", the names swap so that player2 becomes
        // "Computer".
        if (GUISettingss.selectionMode == 0)
            if (GUISettingss.colorSelection == 0 && GUISettingss.player1 == "Computer")
            {
                GUISettingss.player1 = GUISettingss.player2;
                GUISettingss.player2 = "Computer";
            }
            else if (GUISettingss.colorSelection == 1 && GUISettingss.player2 == "Computer")
            {
                GUISettingss.player2 = GUISettingss.player1;
                GUISettingss.player1 = "Computer";
            }

        if (GUISettingss.selectionMode == 1 && GUISettingss.canSave) {
            GUISettingss.player1 = "Player 1";
            GUISettingss.player2 = "Player 2";
        }

        if (GUISettingss.selectionMode < 2)
        {
            GUISettingss.colorPlayer1 = "white";
            GUISettingss.colorPlayer2 = "black";
        }

        // A new engine is created on every start and loaded from the three board parts plus
        // passant, check, turn and opponent flags.
        GUISettingss.chessEngine = new ChessClassicEngine();
        var chessFragments = GUISettingss.chessBoardState.Split('*');
        GUISettingss.chessEngine.FillStateWithString(chessFragments[0],
                                        chessFragments[1],
                                        chessFragments[2],
                                        GUISettingss.chessPassant,
                                        GUISettingss.chessCheck.Equals("True"),
                                        GUISettingss.chessTurn,
                                        GUISettingss.chessAgainstComputer.Equals("True"));

        PopulatePlayList();

        GUIAbout.unlocked = !lite;
        GUIAbout.amznVersion = amzn;

        sLite = lite;
        sAmzn = amzn;

        // Static GUISettingss values set above are not tied to this scene, so they are still
        // available after the load.
        StartCoroutine(LoadGame());
    }

    public virtual IEnumerator LoadGame()
    {
        // The short delay gives OnGUI at least one chance to draw the loading screen before the
        // scene changes.
        yield return new WaitForSeconds(0.1f);

        Application.LoadLevel("Game");
    }

    public virtual void OnGUI()
    {
        // Scales the GUI uniformly so that layout happens in a virtual space that is widthLimit
        // wide.
        GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.AngleAxis(0, new Vector3(0, 1, 0)), new Vector3(1.0f * Screen.width / GUISettingss.widthLimit, 1.0f * Screen.width / GUISettingss.widthLimit, 1));

        var newWidth = GUISettingss.widthLimit;
        // The height keeps the screen aspect. With a widthLimit of 1024 on a 2048x1536 screen, the
        // scale is 2 and the height is 768.
        var newHeight = GUISettingss.widthLimit * Screen.height / Screen.width;

        GUI.Box(new Rect(newWidth / 2 - 512, newHeight / 2 - 512, 1024, 1024), MyLogoTexture);

        GUI.Label(new Rect(newWidth - 160, newHeight - 50, 160, 25+25), "Loading...", CustomText);
    }

    public virtual void PopulatePlayList()
    {
        GUISettingss.auxPlayList = new UnityScript.Lang.Array();
        GUISettingss.sanAuxPlayList = new UnityScript.Lang.Array();

        // Splitting an empty string gives one empty element, which the checks below turn back into
        // an empty array.
        GUISettingss.playList = new UnityScript.Lang.Array(GUISettingss.chessPlayList.Split(','));
        GUISettingss.sanPlayList = new UnityScript.Lang.Array(GUISettingss.chessSANPlayList.Split(','));
        GUISettingss.playTimes = new float[2];

        if (GUISettingss.playList.length > 0)
            if (GUISettingss.playList[0] == null || (GUISettingss.playList[0] as string) == string.Empty)
                GUISettingss.playList = new UnityScript.Lang.Array();

        if (GUISettingss.sanPlayList.length > 0)
            if (GUISettingss.sanPlayList[0] == null || (GUISettingss.sanPlayList[0] as string) == string.Empty)
                GUISettingss.sanPlayList = new UnityScript.Lang.Array();

        try
        {
            // "12.5-30" gives times 12.5 and 30. Text without a '-' fails on index 1 and both
            // times become 0.
            var timesArray = GUISettingss.chessPlayerTimes.Split('-');
            GUISettingss.playTimes[0] = UnityBuiltins.parseFloat(timesArray[0]);
            GUISettingss.playTimes[1] = UnityBuiltins.parseFloat(timesArray[1]);
        }
        catch
        {
            GUISettingss.playTimes[0] = 0;
            GUISettingss.playTimes[1] = 0;
        }

        GUISettingss.printedList = string.Empty;

        var count = 0;
        var auxCount = string.Empty;

        // Even indices start a numbered move and odd ones finish the line. For example,
        // ["e4","e5","Nf3"] gives "1. e4 e5\n2. Nf3".
        for (int i = 0; i < GUISettingss.sanPlayList.length; i++)
            if (i % 2 == 0)
            {
                count++;
                auxCount = count.ToString();
                GUISettingss.printedList = GUISettingss.printedList + auxCount + ". " + (GUISettingss.sanPlayList[i] as string);
            }
            else
                GUISettingss.printedList = GUISettingss.printedList + " " + (GUISettingss.sanPlayList[i] as string) + "\n";

        // When the text contains "#" (SAN checkmate) or "!", the engine restarts and the move
        // lists and times are cleared. The SAN list and printedList are left as they are.
        if (GUISettingss.printedList.Contains("#") || GUISettingss.printedList.Contains("!"))
        {
            GUISettingss.chessEngine.Restart();
            GUISettingss.auxPlayList.Clear();
            GUISettingss.playList.Clear();
            GUISettingss.playTimes[0] = 0;
            GUISettingss.playTimes[1] = 0;
        }
    }

}
