/*
 * Draws the chess pre-game settings menu each frame with Unity's immediate-mode GUI and stores the
 * choices in static fields, which keep their values across scene loads and can be read from any
 * code. OnGUI scales everything to a virtual canvas 1024 units wide. It draws the game mode, board
 * set, volume and drag options, then a panel for the chosen mode. In Match mode a two-stage loader
 * runs LoadFileList, then GetGameList once a file is picked, then ReadFromFile once a game is
 * picked; that last step rebuilds the engine and move lists and loads the "Game" scene. In
 * Practice mode the panel sets the computer level and gives the side the player does not take to
 * "Computer".
 */
using System;

using UnityEngine;

[Serializable]
public class GUISettingss : MonoBehaviour {
	[NonSerialized]
	public static bool startNewGame = true;
	public string[] Game = new string[1]{"classic"};
	[NonSerialized]
	public static ChessClassicEngine chessEngine;
	[NonSerialized]
	public static bool isLoadedMatch = false;
	[NonSerialized]
	public static float volumeBG = 1.0f;
	[NonSerialized]
	public static float volumeFX = 1.0f;
	[NonSerialized]
	public static string player1 = "Player 1";
	[NonSerialized]
	public static string oldPlayer1 = "Player 1";
	[NonSerialized]
	public static string player2 = "Player 2";
	[NonSerialized]
	public static string oldPlayer2 = "Player 2";
	[NonSerialized]
	public static string tempPlayer = string.Empty;
	[NonSerialized]
	public static string colorPlayer1 = string.Empty;
	[NonSerialized]
	public static string oldColorPlayer1 = string.Empty;
	[NonSerialized]
	public static string colorPlayer2 = string.Empty;
	[NonSerialized]
	public static string oldColorPlayer2 = string.Empty;
	[NonSerialized]
	public static UnityScript.Lang.Array playList = null;
	[NonSerialized]
	public static UnityScript.Lang.Array auxPlayList = null;
	[NonSerialized]
	public static UnityScript.Lang.Array sanPlayList = null;
	[NonSerialized]
	public static UnityScript.Lang.Array sanAuxPlayList = null;
	[NonSerialized]
	public static string printedList;
	[NonSerialized]
	public static float[] playTimes = null;
	[NonSerialized]
	public static bool gameReady = false;
	[NonSerialized]
	public static int colorSelection = 0;
	[NonSerialized]
	public static int selectionLevel = 0;
	private string[] GameLevel = new string[3]{"Beginner", "Intermediate", "Advanced"};
	[NonSerialized]
	public static int selectionMode = 0;
	private string[] GameMode = new string[3]{"Practice", "Match", "Online"};
	[NonSerialized]
	public static int selectionSet = 0;
	private string[] GameSet = new string[5]{"Marathon", "Hastings", "Agincourt", "Gettysburg", "Waterloo"};
	public string[] PieceColor = new string[3]{"White", "Black", "Random"};
	public int prevGame = 0;
	public int prevMode = 0;
	[NonSerialized]
	public static int prevLevel = 0;
	/// <summary>
	/// Loader step shown while isLoading is set: 0 lists saved files and 1 lists the games inside
	/// the chosen file.
	/// </summary>
	private int loadStage;
	private PlayStorage storage;
	private string nameOfFile;
	private string nameOfGame;
	private int nameIndex;
	private string[] fileList;
	private string[] gameList;
	private int bNum;
	private Vector2 gameScrollPos;
	private Vector2 fileScrollPos;
	/// <summary>
	/// Heights of the two scroll views' contents, 60 units per list entry to match the button
	/// spacing.
	/// </summary>
	private float labelLowerLimit;
	private float labelLowerLimit2;
	[NonSerialized]
	public static GameObject replayPiece = null;
	[NonSerialized]
	public static GameObject replayCastlePiece = null;
	[NonSerialized]
	public static int round;
	[NonSerialized]
	public static bool disabled = false;
	[NonSerialized]
	public static bool startLoadedGame = false;
	[NonSerialized]
	public static bool onlinemode = false;
	[NonSerialized]
	public static bool netbook = false;
	[NonSerialized]
	public static bool isLoading = false;
	[NonSerialized]
	public static bool isTabLoading = false;
	[NonSerialized]
	public static bool isSaving = false;
	[NonSerialized]
	public static string topPlayersList;
	[NonSerialized]
	public static bool canSave;
	public GUISkin skintop;
	public GUISkin skinmiddle;
	public GUISkin skinbottom;
	public GUISkin skinrest;
	public GUISkin skinleft;
	public GUISkin skincenter;
	public GUISkin skinright;
	public GUISkin skinbakno;
	/// <summary>
	/// Shifts every row of the layout 10 units up.
	/// </summary>
	private int offy = -10;
    public GUIStyle listStyle;
	[NonSerialized]
	public static bool chessLoadedGame = false;
	[NonSerialized]
	public static string chessBoardState;
	[NonSerialized]
	public static string chessPlayList;
	[NonSerialized]
	public static string chessSANPlayList;
	[NonSerialized]
	public static string chessPlayerTimes;
	[NonSerialized]
	public static string chessPassant;
	[NonSerialized]
	public static string chessTurn;
	[NonSerialized]
	public static string chessAgainstComputer;
	[NonSerialized]
	public static string chessCheck;

	[NonSerialized]
	public static int myturn = 1;
	[NonSerialized]
    public static bool isMyTurn = true;

	/// <summary>
	/// Virtual layout width that all GUI coordinates are measured against.
	/// </summary>
	[NonSerialized]
	public static int widthLimit = 1024;
	
	[NonSerialized]
	public static bool dragnDrop = false;

	public virtual void Start () {
		gameScrollPos = Vector2.zero;
		fileScrollPos = Vector2.zero;
		loadStage = 0;
		
		GUINavegation.gameStarted = false;
		isLoadedMatch = false;
	}
	
	public virtual void OnGUI () {
		// Scales the GUI the same on both axes by Screen.width/widthLimit, so a 2048-pixel-wide
		// screen doubles every rect. The zero-degree rotation leaves the orientation unchanged.
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.AngleAxis (0, new Vector3 (0, 1, 0)), new Vector3 ((1f*Screen.width/widthLimit), (1f*Screen.width/widthLimit), 1f));
		
		var w = widthLimit;
		// Virtual height that keeps the screen's aspect ratio, using integer division. For
		// example, 1920x1080 gives 1024*1080/1920 = 576.
		var h = widthLimit*Screen.height/Screen.width;
		
		// Leaving Online mode while still logged in starts the Logout coroutine on the sibling
		// GUIQuabetix component. This check runs on every frame for as long as both conditions
		// hold.
		if (selectionMode != 2 && GUIQuabetix.loggedin) {
			((GUIQuabetix) GetComponent(typeof(GUIQuabetix))).StartCoroutine(((GUIQuabetix) GetComponent(typeof(GUIQuabetix))).Logout());
		}
		
		// Recorded before the grids below can change selectionMode, so a later selectionMode !=
		// prevMode means the user switched mode during this frame.
		prevMode = selectionMode;
		GUI.skin = skinrest;
		// While logged in, the mode buttons are disabled, which keeps the user in Online mode
		// until logout.
		if (GUIQuabetix.loggedin) {
			GUI.enabled = false;
		}
		
		GUI.Label(new Rect((w/2)-440, (h/2)-200+offy, 200, 40), "Game Mode");
		GUI.skin = skintop;
		// The three one-button grids share one index through offsets. Each grid gets selectionMode
		// minus its offset and adds the offset back, so an unclicked grid returns the value
		// unchanged. For example, with mode 2, clicking Practice makes the first grid return 0,
		// and the other two then return -1+1 and -2+2, which keeps 0.
		selectionMode = GUI.SelectionGrid(new Rect((w/2)-440, (h/2)-160+offy, 200, 60), selectionMode, new string[1] {GameMode[0]}, 1);
		GUI.skin = skinmiddle;
		selectionMode = 1 + GUI.SelectionGrid(new Rect((w/2)-440, (h/2)-100+offy, 200, 60), selectionMode-1, new string[1] {GameMode[1]}, 1);
		GUI.skin = skinbottom;
		selectionMode = 2 + GUI.SelectionGrid(new Rect((w/2)-440, (h/2)-40+offy, 200, 60), selectionMode-2, new string[1] {GameMode[2]}, 1);
		if (GUIQuabetix.loggedin) {
			GUI.enabled = true;
		}

		GUI.Label(new Rect((w/2)+240, (h/2)-200+offy, 160, 40), "Board Set");
		GUI.skin = skintop;
		selectionSet = GUI.SelectionGrid(new Rect((w/2)+240, (h/2)-160+offy, 200, 60), selectionSet, new string[1] {GameSet[0]}, 1);
		GUI.skin = skinmiddle;
		// The middle grid holds three buttons at offset 1, so indices 1 to 3 are Hastings,
		// Agincourt and Gettysburg. The bottom grid's offset of 4 maps to Waterloo.
		selectionSet = 1 + GUI.SelectionGrid(new Rect((w/2)+240, (h/2)-100+offy, 200, 180), selectionSet-1, new string[3] {GameSet[1], GameSet[2], GameSet[3]}, 1);
		GUI.skin = skinbottom;
		selectionSet = 4 + GUI.SelectionGrid(new Rect((w/2)+240, (h/2)+80+offy, 200, 60), selectionSet-4, new string[1] {GameSet[4]}, 1);
		
		GUI.skin = skinrest;
		dragnDrop = GUI.Toggle(new Rect((w/2)+240, (h/2)+160+offy, 200, 60), dragnDrop, "Drag and Drop");
		
		// Practice and Match always assign white to player 1 and black to player 2, while Online
		// leaves both color strings as they are.
		if (selectionMode < 2) {
			colorPlayer1 = "white";
			colorPlayer2 = "black";
		}
		
		GUI.Label(new Rect((w/2)-440, (h/2)+50+offy, 200, 40), "Sounds Volume");
		volumeFX = GUI.HorizontalSlider(new Rect((w/2)-440, (h/2)+90+offy, 200, 60), volumeFX, 0.0f, 1.0f);
		GUI.Label(new Rect((w/2)-440, (h/2)+140+offy, 200, 40), "Music Volume");
		// Music volume can go up to 2.0, while the sound-effects slider above stops at 1.0.
		volumeBG = GUI.HorizontalSlider(new Rect((w/2)-440, (h/2)+180+offy, 200, 60), volumeBG, 0.0f, 2.0f);
		
		if (selectionMode == 2) {
			iPhoneKeyboard.autorotateToLandscapeLeft = true;
		} else {
			iPhoneKeyboard.autorotateToLandscapeLeft = false;
		}

		if (selectionMode == 1) {
			if (!isLoading) {
				// Switching into Match mode during this frame asks GUINavegation for a restart.
				if (selectionMode != prevMode) {
	            	GUINavegation.gamestate = "RESTART";
				}
				GUI.skin = skinbakno;
				GUI.Box(new Rect((w/2)-150, (h/2)-160+offy, 300, 180), string.Empty);
				GUI.skin = skinrest;
				GUI.Label(new Rect((w/2)-120, (h/2)-120+offy, 300, 40), "Player 1              Light Color");
				GUI.Label(new Rect((w/2)-120, (h/2)-60+offy, 300, 40), "Player 2               Dark Color");
				
            	// Unless a match was loaded, both names go back to the defaults on every frame.
            	if (!isLoadedMatch) {
					player1 = "Player 1";
				}
            	if (!isLoadedMatch) {
					player2 = "Player 2";
				}

				// Takes effect on the next frame, when the else branch draws the file browser.
				if (GUI.Button(new Rect((w/2)-100, (h/2)+160+offy, 200, 60), "Load Match")) {
					isLoading = true;
				}
			
			} else {
				if (loadStage == 0) {
					GUI.skin = skintop;
					GUI.Label(new Rect((w * 0.5f) - 150, (h * 0.5f) - 200+offy, 300, 40), "Load File");
					
					// The file list is fetched once and then kept, because fileList is assigned
					// nowhere else in this class.
					if (fileList == null) {
						LoadFileList();
					}
		
					GUI.skin = skinbakno;
					GUI.Box(new Rect((w/2)-150, (h/2)-160+offy, 300, 300), string.Empty);
					
          			// The content height is labelLowerLimit, for example 5 files * 60 = 300, which
          			// is taller than the 280-unit view, so the list scrolls.
          			fileScrollPos = GUI.BeginScrollView(new Rect((w * 0.5f) - 150, (h * 0.5f) - 150+offy, 290, 280), fileScrollPos, new Rect(0, 0, 243, labelLowerLimit));
					for (bNum = 0; bNum < fileList.Length; bNum++) {
						if (GUI.Button(new Rect(10, 60 * bNum, 230, 60), fileList[bNum], listStyle)) {
							nameOfFile = fileList[bNum];
							// Choosing a file moves to stage 1 and reads its game names right
							// away, so gameList is filled before stage 1 draws.
							loadStage = 1;
							GetGameList();
						}
					}
					GUI.EndScrollView();
					GUI.skin = skinrest;
					// In stage 0 this only clears isLoading, and loadStage stays 0.
					if (GUI.Button(new Rect((w/2)-100, (h/2)+160+offy, 200, 60), "New Match")) {
						isLoading = false;
					}
			
				} else {
					GUI.skin = skintop;
					GUI.Label(new Rect((w * 0.5f) - 150, (h * 0.5f) - 200+offy, 300, 40), "Load Game");
					
					GUI.skin = skinbakno;
					GUI.Box(new Rect((w/2)-150, (h/2)-160+offy, 300, 300), string.Empty);
					
          			gameScrollPos = GUI.BeginScrollView(new Rect((w * 0.5f) - 150, (h * 0.5f) - 150+offy, 290, 280), gameScrollPos, new Rect(0, 0, 243, labelLowerLimit2));
					for (bNum = 0; bNum < gameList.Length; bNum++) {
						// Labels are numbered from 1, so index 0 shows as "1 - name".
						if (GUI.Button(new Rect(10, 60 * bNum, 230, 60), (bNum+1)+" - "+gameList[bNum], listStyle)) {
							nameOfGame = gameList[bNum];
							nameIndex = bNum;
							// Passes both the game name and its list position to the storage load.
							ReadFromFile();
						}
					}
					GUI.EndScrollView();
					GUI.skin = skinrest;
					// In stage 1 both flags are reset, so the next Load Match opens at the file
					// list again.
					if (GUI.Button(new Rect((w/2)-100, (h/2)+160+offy, 200, 60), "New Match")) {
						loadStage = 0;
						isLoading = false;
					}
				}
			}
		}
		
		// In Practice mode the human plays the computer, and the names are reassigned on every
		// frame from the chosen color.
		if (selectionMode == 0) { // SINGLE
			if (selectionMode != prevMode) {
	            GUINavegation.gamestate = "RESTART";
			}
			tempPlayer = "Player";

	       	// With more than one processor core, a fourth level, "Expert" at index 3, is offered
	       	// and the color row moves down. With one core only levels 0 to 2 are drawn.
	       	if (System.Environment.ProcessorCount > 1) {
		        GUI.Label(new Rect((w/2)-100, (h/2)-200+offy, 200, 40), "Computer Level");
				GUI.skin = skintop;
				selectionLevel = GUI.SelectionGrid(new Rect((w/2)-100, (h/2)-160+offy, 200, 60), selectionLevel, new string[1]{GameLevel[0]}, 1);
				GUI.skin = skinmiddle;
				selectionLevel = 1 + GUI.SelectionGrid(new Rect((w/2)-100, (h/2)-100+offy, 200, 60), selectionLevel-1, new string[1]{GameLevel[1]}, 1);
				selectionLevel = 2 + GUI.SelectionGrid(new Rect((w/2)-100, (h/2)-40+offy, 200, 60), selectionLevel-2, new string[1]{GameLevel[2]}, 1);
				GUI.skin = skinbottom;
				selectionLevel = 3 + GUI.SelectionGrid(new Rect((w/2)-100, (h/2)+20+offy, 200, 60), selectionLevel-3, new string[1]{"Expert"}, 1);
				GUI.skin = skinrest;
				GUI.Label(new Rect((w/2)-100, (h/2)+110+offy, 200, 40), "Player Color");
				GUI.skin = skinleft;
				colorSelection = GUI.SelectionGrid(new Rect((w/2)-100, (h/2)+150+offy, 100, 60), colorSelection, new string[1]{"Light"}, 1);
				GUI.skin = skinright;
				colorSelection = 1 + GUI.SelectionGrid(new Rect((w/2), (h/2)+150+offy, 100, 60), colorSelection-1, new string[1]{"Dark"}, 1);
			} else {
		        GUI.Label(new Rect((w/2)-100, (h/2)-200+offy, 200, 40), "Computer Level");
				GUI.skin = skintop;
				selectionLevel = GUI.SelectionGrid(new Rect((w/2)-100, (h/2)-160+offy, 200, 60), selectionLevel, new string[1]{GameLevel[0]}, 1);
				GUI.skin = skinmiddle;
				selectionLevel = 1 + GUI.SelectionGrid(new Rect((w/2)-100, (h/2)-100+offy, 200, 60), selectionLevel-1, new string[1]{GameLevel[1]}, 1);
				GUI.skin = skinbottom;
				selectionLevel = 2 + GUI.SelectionGrid(new Rect((w/2)-100, (h/2)-40+offy, 200, 60), selectionLevel-2, new string[1]{GameLevel[2]}, 1);
				GUI.skin = skinrest;
				GUI.Label(new Rect((w/2)-100, (h/2)+50+offy, 200, 40), "Player Color");
				GUI.skin = skinleft;
				colorSelection = GUI.SelectionGrid(new Rect((w/2)-100, (h/2)+90+offy, 100, 60), colorSelection, new string[1]{"Light"}, 1);
				GUI.skin = skinright;
				colorSelection = 1 + GUI.SelectionGrid(new Rect((w/2), (h/2)+90+offy, 100, 60), colorSelection-1, new string[1]{"Dark"}, 1);
			}

			GUI.skin = skinrest;
			// colorSelection 0 makes the human player 1, the light side, against the computer. A
			// value of 1 makes the computer player 1.
			if (colorSelection == 0) {
				player2 = "Computer";
				player1 = tempPlayer;
			} else {
				player2 = tempPlayer;
				player1 = "Computer";
			}		
		}
	}
	
  	public virtual void LoadFileList() {
		// A null result from storage is replaced with an empty array, so the draw loop and the
		// height calculation never get null.
		fileList = PlayStorage.GetGameList();
		if (fileList == null)
			fileList = new string[0];
		labelLowerLimit = fileList.Length*60;
	}

  	public virtual void GetGameList() {
    	try {
			// Storage is created on first use and reused for both list and game loads.
			if (storage == null)
				storage = new PlayStorage();
			gameList = storage.LoadGameList(nameOfFile);
			labelLowerLimit2 = gameList.Length*60;
    	} catch (Exception) {
			gameList = new string[0];
			labelLowerLimit2 = 0;
    	}
  	}

  	public virtual void ReadFromFile() {
    	try {
			if (storage == null)
				storage = new PlayStorage();
			storage.LoadGameState(nameOfFile, nameOfGame, nameIndex);
			round = storage.round;

			chessEngine.isAgainstComputer = false;
			chessEngine.myColor = string.Empty;
			// The stored player1 played white and the stored player2 black.
			player1 = storage.player1;
			player2 = storage.player2;
			// Restart is called before the stored moves are passed to UpdateBoardFromMoves.
			chessEngine.Restart();

			auxPlayList.Clear();
			sanAuxPlayList.Clear();
			// The stored moves are kept as the SAN list, and the list the engine returns while
			// replaying them becomes playList.
			sanPlayList = new UnityScript.Lang.Array(storage.playlist);
			playList = new UnityScript.Lang.Array(chessEngine.UpdateBoardFromMoves(storage.playlist));

			// The side to move comes from the move count: 3 stored moves is odd, so black moves
			// next, and 4 gives white.
			chessEngine.GameTurn = sanPlayList.length % 2 != 0 ? "black" : "white";

			playTimes = new float[2];

			// Saving is blocked when the file name appears anywhere in topPlayersList as a
			// substring.
			canSave = !topPlayersList.Contains(nameOfFile);

			// The game scene is loaded only when every step above succeeded.
			Application.LoadLevel("Game");
		} catch (Exception) {
			// On failure the engine is reset, every list is emptied and round goes back to 1,
			// while the menu stays on screen.
			chessEngine.isAgainstComputer = false;
			chessEngine.myColor = string.Empty;

			chessEngine.Restart();

			playTimes = new float[2];

			auxPlayList.Clear();
			playList.Clear();
			sanPlayList.Clear();
			sanAuxPlayList.Clear();
			round = 1;
		}
		// Both paths mark the match as loaded and leave the loader, so the Match panel stops
		// resetting the player names.
		isLoadedMatch = true;
		isLoading = false;
	}
} // class GUISettingss
