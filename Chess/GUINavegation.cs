/*
 * Draws the top navigation bar and the end-of-match dialogs, and runs online play over a polled
 * chat room. Most state lives in static fields of this class and of GUISettingss, so it outlives
 * the scene reloads this code starts. Start decides whether the game is online; if so, Update
 * sends local moves and Listen polls for the opponent's lines, handing each to ReadMsg. OnGUI
 * draws either the online row (Chat, Surrender, Logout) or the offline row (Game, Settings,
 * Instructions, About), then any dialog that finished, isStalemate or a surrender flag calls for.
 * SavePrefs writes the game and the settings to PlayerPrefs when the app pauses or quits.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class GUINavegation : MonoBehaviour
{
	public GUIStyle NameStyle1;
	public GUIStyle NameStyle2;
	public GUIStyle TitleStyle;
	public GUIStyle ScoreGray;
	public GUIStyle ScoreWhite;
	[NonSerialized]
	public static int score1;
	[NonSerialized]
	public static int score2;
	[NonSerialized]
	public static int rounds1;
	[NonSerialized]
	public static int rounds2;
	[NonSerialized]
	public static int turns1;
	[NonSerialized]
	public static int turns2;
	[NonSerialized]
	public static int tempscore;
	public bool messagenabler;
	[NonSerialized]
	public static int currentplayer = 1;
	[NonSerialized]
	public static string gamestate = "RESTART";
	[NonSerialized]
	public static bool finished;
	[NonSerialized]
	public static bool isStalemate;
	[NonSerialized]
	public static bool isSurrender;
	[NonSerialized]
	public static string winner;
	[NonSerialized]
	public static string gamebutton;
	[NonSerialized]
	public static string chatLog = string.Empty;
	[NonSerialized]
	public static bool showchat;
	[NonSerialized]
	public static bool gameStarted;
	public Rect chatwindowRect;
	private string myText = string.Empty;
	private bool isPlayerSurrender;
	private string gamebuttontitle;
	public GUIStyle chatStyle;
	public GUISkin skinleft;
	public GUISkin skincenter;
	public GUISkin skinright;
	public GUISkin skinalone;
	public GUISkin skinrest;
	public GUISkin chatskin;
	public GUIStyle CustomText;
	private bool loading;
	private ChessManager manager;
	
	/// <summary>
	/// Runs on every scene load, including the reloads from the end-of-match dialogs, so these
	/// resets give each game clean flags and a hidden chat.
	/// </summary>
	public virtual void Start ()
	{
		chatLog = string.Empty;
		chatwindowRect = new Rect (1, 1, 200, 240);
		// messagenabler is turned off once the player leaves after a finished match, and turned
		// back on here.
		messagenabler = true;
		finished = false;
		isStalemate = false;
		isSurrender = false;
		isPlayerSurrender = false;
		winner = string.Empty;
		showchat = false;
		// An online game carries its moves, chat, surrender and stop through the chat room.
		gameStarted = GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin && Application.loadedLevelName == "Game";
		if (gameStarted) {
			// Listen and Update both rely on this manager, so it is found only when gameStarted is
			// true.
			manager = (ChessManager)GameObject.Find ("ChessBoard").GetComponent (typeof(ChessManager));
			manager.onlineMessage = string.Empty;
			StartCoroutine (Listen ());
		}
	}
	
	public virtual void Update ()
	{
		// Return or Enter sends the typed line only while the chat window is shown and the field
		// is not empty.
		if (showchat && (Input.GetKeyDown ("return") || Input.GetKeyDown ("enter")) && myText != string.Empty) {
			SendChatMsg ();
		}
		// The local move is sent once a promotion is chosen, so the new piece travels with it.
		if (gameStarted && manager.onlineMessage != string.Empty && !ChessManager.isPromotion) {
			// The receiver's ReadMsg matches this exact text with the names swapped, e.g. "Send
			// Move from A to B :e2-e4". Clearing onlineMessage afterwards keeps the same move from
			// being sent again next frame.
			StartCoroutine (SendMsg ("Send Move from " + GUIQuabetix.username + " to " + GUIQuabetix.opponent + " :" + manager.onlineMessage));
			manager.onlineMessage = string.Empty;
		}
	}
	
	/// <summary>
	/// Polls the chat room the way GUIQuabetix.Beam does, for the opponent's lines newer than
	/// lastID, each read as "id*status#name*text".
	/// </summary>
	public virtual IEnumerator Listen ()
	{
		// The loop ends once Logout sets loggedin to false or gameStarted turns false.
		while (gameStarted && GUIQuabetix.loggedin) {
			WWWForm form = new WWWForm ();
			form.AddField ("ajx_user", GUIQuabetix.userid);
			form.AddField ("ajx_name", GUIQuabetix.status + GUIQuabetix.username);
			form.AddField ("ajx_last", GUIQuabetix.lastID);
			form.AddField ("ajx_zone", 0);
			form.AddField ("rnd", 36843314);
			WWW hs_send = new WWW (GUIQuabetix.servername + "aroom.php", form);
			yield return hs_send;
			// IndexOf("^") > 0 requires a non-empty id before the caret. A reply that fails or
			// lacks it is skipped, and lastID stays as it was.
			if (string.IsNullOrEmpty (hs_send.error) && hs_send.text.IndexOf ("^") > 0) {
				GUIQuabetix.lastID = hs_send.text.Substring (0, hs_send.text.IndexOf ("^"));
				// Only the part between the first and second carets is read.
				foreach (string line in hs_send.text.Split ('^') [1].Split ('|')) {
					// At most three parts, so a chat text that contains '*' stays whole in
					// fields[2].
					string[] fields = line.Split (new char[] { '*' }, 3);
					// Keeps only the opponent's lines, which drops this player's own lines echoed
					// back. If the field has no '#', IndexOf gives -1, and the whole field is
					// compared as the name.
					if (fields.Length == 3 && fields [1].Substring (fields [1].IndexOf ("#") + 1) == GUIQuabetix.opponent) {
						ReadMsg (fields [2]);
					}
				}
			}
			// One request per second; a failed request just waits and tries again.
			yield return new WaitForSeconds (1f);
		}
	}
	
	/// <summary>
	/// Reads the opponent's messages: a move ("e2-e4", or "e7-e8-queen" with its promotion), a
	/// chat line, a surrender, or the end of the game.
	/// </summary>
	public virtual void ReadMsg (string msg)
	{
		// The names are in the order the opponent's client wrote them, sender first, so every
		// prefix below is built the same way.
		string from = " from " + GUIQuabetix.opponent + " to " + GUIQuabetix.username;
		if (msg.StartsWith ("Send Move" + from + " :")) {
			string[] move = msg.Substring (("Send Move" + from + " :").Length).Split ('-');
			// "e7-e8-queen" splits into three parts, and the third goes to PutMove as the
			// promotion; a two-part move passes null.
			GUISettingss.chessEngine.PutMove (move [0], move [1], move.Length > 2 ? move [2] : null, true);
			// Receiving the opponent's move hands the turn to this player.
			GUISettingss.isMyTurn = true;
		} else if (msg.StartsWith ("Send Message" + from + " :")) {
			// The name is padded with eight spaces and cut to eight characters: "Bob" becomes
			// "Bob" plus five spaces, and "Alexandra" becomes "Alexandr". Chat lines thus line up.
			chatLog = chatLog + "\n" + (GUIQuabetix.opponent + "        ").Substring (0, 8) + ": " + msg.Substring (("Send Message" + from + " :").Length);
		} else if (msg.StartsWith ("Send Surrender message" + from) && !finished) {
			winner = GUIQuabetix.username;
			// This only opens the "Do you want to continue playing?" dialog; the match ends only
			// if the player answers No there.
			isSurrender = true;
		} else if (msg.StartsWith ("Stop Game" + from) && !finished) {
			winner = GUIQuabetix.username;
			finished = true;
		}
	}
	
	public virtual void OnGUI ()
	{
		// Scales all GUI by Screen.width / widthLimit on both axes, so layout is done in a virtual
		// space widthLimit units wide. For example, if widthLimit were 1000 on a 2000x1000 screen,
		// the scale is 2 and heightLimit comes out as 500.
		GUI.matrix = Matrix4x4.TRS (Vector3.zero, Quaternion.AngleAxis (0f, new Vector3 (0f, 1f, 0f)), new Vector3 ((float)Screen.width / GUISettingss.widthLimit, (float)Screen.width / GUISettingss.widthLimit, 1f));
		int widthLimit = GUISettingss.widthLimit;
		// Integer math keeps the screen's aspect ratio for the virtual height.
		int heightLimit = GUISettingss.widthLimit * Screen.height / Screen.width;
		if (GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin && gameStarted) {
			GUI.skin = skinleft;
			// The three online buttons, each 160 wide, span from center-240 to center+240.
			if (GUI.Button (new Rect (widthLimit / 2 - 240, 0f, 160f, 60f), "Chat")) {
				showchat = !showchat;
			}
			GUI.skin = skincenter;
			if (GUI.Button (new Rect (widthLimit / 2 - 80, 0f, 160f, 60f), "Surrender")) {
				isPlayerSurrender = true;
			}
			GUI.skin = skinright;
			if (GUI.Button (new Rect (widthLimit / 2 + 80, 0f, 160f, 60f), "Logout")) {
				// StopGame tells the opponent and logs out before the Settings scene loads.
				StopGame ();
				Application.LoadLevel ("Settings");
			}
		} else if (GUISettingss.selectionMode != 2) {
			if (Application.loadedLevelName == "Game") {
				// In the Game scene this button starts a new round; elsewhere it returns to the
				// game.
				gamebuttontitle = "New Game";
			} else {
				gamebuttontitle = "Game";
			}
			// Greys out the whole offline row while a turn is in progress or the engine is busy.
			// GUI.enabled is set back to true before the dialogs are drawn.
			GUI.enabled = ChessManager.turnComplete && GUISettingss.chessEngine.IsFinished;
			GUI.skin = skinleft;
			// The checks are repeated because a click still registers while disabled, and the
			// button must also do nothing on the computer's turn.
			if (GUI.Button (new Rect (widthLimit / 2 - 320, 0f, 160f, 60f), gamebuttontitle) && !GUISettingss.chessEngine.GameTurn.Contains ("computer") && ChessManager.turnComplete && GUISettingss.chessEngine.IsFinished) {
				GUISettingss.startNewGame = false;
				GUISettingss.gameReady = false;
				if (gamebuttontitle == "New Game") {
					GUISettingss.chessEngine.StopThread ();
					GUISettingss.startNewGame = true;
					GUISettingss.chessEngine.Restart ();
					GUISettingss.playList.Clear ();
					GUISettingss.auxPlayList.Clear ();
					GUISettingss.sanPlayList.Clear ();
					GUISettingss.sanAuxPlayList.Clear ();
					// Two clock values, one per side, are reset.
					GUISettingss.playTimes = new float[2];
					GUISettingss.printedList = string.Empty;
					// round goes up here, while the setup branch below sets it back to 1.
					GUISettingss.round++;
					GUISettingss.isLoadedMatch = false;
					GUISettingss.canSave = true;
				} else if (GUISettingss.oldPlayer1 != GUISettingss.player1 || GUISettingss.oldPlayer2 != GUISettingss.player2 || GUISettingss.oldColorPlayer1 != GUISettingss.colorPlayer1 || GUISettingss.oldColorPlayer2 != GUISettingss.colorPlayer2 || gamestate == "RESTART") {
					GUISettingss.chessEngine.StopThread ();
					GUISettingss.isLoadedMatch = false;
					GUISettingss.canSave = true;
					GUISettingss.startNewGame = true;
					GUISettingss.chessEngine.myColor = string.Empty;
					GUISettingss.chessEngine.isAgainstComputer = false;
					GUISettingss.chessEngine.Restart ();
					// Mode 1 gives both sides to people, with white moving first. Mode 0 sets
					// isAgainstComputer.
					if (GUISettingss.selectionMode == 1) {
						GUISettingss.chessEngine.GameTurn = "white";
						GUISettingss.colorPlayer1 = "white";
						GUISettingss.colorPlayer2 = "black";
					} else if (GUISettingss.selectionMode == 0) {
						GUISettingss.chessEngine.isAgainstComputer = true;
						// colorSelection 0 gives the human white and the computer black. Any other
						// value gives the computer white with the first move, and player1 and
						// player2 are rotated so that player1 is "Computer".
						if (GUISettingss.colorSelection == 0) {
							GUISettingss.chessEngine.myColor = "computerBlack";
							GUISettingss.chessEngine.GameTurn = "white";
							GUISettingss.colorPlayer1 = "white";
							GUISettingss.colorPlayer2 = "black";
							GUISettingss.player2 = "Computer";
						} else {
							GUISettingss.chessEngine.GameTurn = "computerWhite";
							GUISettingss.chessEngine.myColor = "computerWhite";
							GUISettingss.colorPlayer1 = "black";
							GUISettingss.colorPlayer2 = "white";
							GUISettingss.player2 = GUISettingss.player1;
							GUISettingss.player1 = "Computer";
						}
					}
					// Each list is created only if missing, then emptied, so later Clear calls and
					// the save code can rely on them.
					if (GUISettingss.playList == null) {
						GUISettingss.playList = new UnityScript.Lang.Array ();
					}
					if (GUISettingss.auxPlayList == null) {
						GUISettingss.auxPlayList = new UnityScript.Lang.Array ();
					}
					if (GUISettingss.sanPlayList == null) {
						GUISettingss.sanPlayList = new UnityScript.Lang.Array ();
					}
					if (GUISettingss.sanAuxPlayList == null) {
						GUISettingss.sanAuxPlayList = new UnityScript.Lang.Array ();
					}
					GUISettingss.playList.Clear ();
					GUISettingss.auxPlayList.Clear ();
					GUISettingss.sanPlayList.Clear ();
					GUISettingss.sanAuxPlayList.Clear ();
					GUISettingss.playTimes = new float[2];
					GUISettingss.printedList = string.Empty;
					GUISettingss.round = 1;
				}
				// Each branch ends by loading the Game scene through LoadGame.
				StartCoroutine (LoadGame ());
			}
			GUI.skin = skincenter;
			if (GUI.Button (new Rect (widthLimit / 2 - 160, 0f, 160f, 60f), "Settings")) {
				// Taken before leaving, so the Game button can tell later whether players or
				// colors changed.
				SetOldValues ();
				// The scene is left only between turns and when the engine is idle; otherwise the
				// click only saves the snapshot.
				if (!GUISettingss.chessEngine.GameTurn.Contains ("computer") && ChessManager.turnComplete && GUISettingss.chessEngine.IsFinished) {
					GUISettingss.chessEngine.StopThread ();
					GUISettingss.isLoadedMatch = false;
					Application.LoadLevel ("Settings");
				}
				// Set even when the scene does not change, so the Game button afterwards resumes
				// rather than resets, unless a player or color differs.
				gamestate = "CONTINUE";
			}
			if (GUI.Button (new Rect (widthLimit / 2, 0f, 160f, 60f), "Instructions")) {
				SetOldValues ();
				if (!GUISettingss.chessEngine.GameTurn.Contains ("computer") && ChessManager.turnComplete && GUISettingss.chessEngine.IsFinished) {
					GUISettingss.chessEngine.StopThread ();
					GUISettingss.isLoadedMatch = false;
					Application.LoadLevel ("Instructions");
					gamestate = "CONTINUE";
				}
			}
			GUI.skin = skinright;
			if (GUI.Button (new Rect (widthLimit / 2 + 160, 0f, 160f, 60f), "About")) {
				SetOldValues ();
				if (!GUISettingss.chessEngine.GameTurn.Contains ("computer") && ChessManager.turnComplete && GUISettingss.chessEngine.IsFinished) {
					GUISettingss.chessEngine.StopThread ();
					GUISettingss.isLoadedMatch = false;
					Application.LoadLevel ("About");
					gamestate = "CONTINUE";
				}
			}
			GUI.skin = skincenter;
			// A one-item SelectionGrid with index 0 draws the button for the current scene as
			// selected.
			if (Application.loadedLevelName == "Settings") {
				GUI.SelectionGrid (new Rect (widthLimit / 2 - 160, 0f, 160f, 60f), 0, new string[] {
					"Settings"
				}, 1);
			}
			if (Application.loadedLevelName == "Instructions") {
				GUI.SelectionGrid (new Rect (widthLimit / 2, 0f, 160f, 60f), 0, new string[] {
					"Instructions"
				}, 1);
			}
			GUI.skin = skinright;
			if (Application.loadedLevelName == "About") {
				GUI.SelectionGrid (new Rect (widthLimit / 2 + 160, 0f, 160f, 60f), 0, new string[] {
					"About"
				}, 1);
			}
		}
		// Dialogs must stay clickable even when the navigation row was disabled above.
		GUI.enabled = true;
		GUI.skin = skinalone;
		if (showchat && GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin) {
			// GUI.Window returns the rect after any drag, and storing it keeps the window where
			// the user left it.
			chatwindowRect = GUI.Window (0, chatwindowRect, ChatWindow, "Chat");
		}
		if (isPlayerSurrender && messagenabler) {
			GUI.Label (new Rect (widthLimit / 2 - 200, heightLimit / 2 - 150, 400f, 300f), string.Empty, "box");
			GUI.Label (new Rect (widthLimit / 2 - 150, heightLimit / 2 - 100, 300f, 200f), "Are you sure you want to give up the match?");
			if (GUI.Button (new Rect (widthLimit / 2 - 100, heightLimit / 2 + 60, 80f, 60f), "No")) {
				isPlayerSurrender = false;
			}
			if (GUI.Button (new Rect (widthLimit / 2 + 20, heightLimit / 2 + 60, 80f, 60f), "Yes")) {
				// Ending the match locally and naming the opponent winner; the message makes the
				// opponent's ReadMsg raise its surrender dialog.
				finished = true;
				isPlayerSurrender = false;
				winner = GUIQuabetix.opponent;
				StartCoroutine (SendMsg ("Send Surrender message from " + GUIQuabetix.username + " to " + GUIQuabetix.opponent));
			}
		}
		if (isSurrender && messagenabler) {
			GUI.Label (new Rect (widthLimit / 2 - 200, heightLimit / 2 - 150, 400f, 300f), string.Empty, "box");
			GUI.Label (new Rect (widthLimit / 2 - 150, heightLimit / 2 - 100, 300f, 200f), "Is appears that " + winner + " will win this match.\n\nDo you want to continue playing?");
			if (GUI.Button (new Rect (widthLimit / 2 - 100, heightLimit / 2 + 60, 80f, 60f), "Yes")) {
				isSurrender = false;
			}
			// Answering No accepts the opponent's surrender. The reply reaches an opponent whose
			// finished is already true, so its ReadMsg ignores it.
			if (GUI.Button (new Rect (widthLimit / 2 + 20, heightLimit / 2 + 60, 80f, 60f), "No")) {
				finished = true;
				isSurrender = false;
				StartCoroutine (SendMsg ("Send Surrender message from " + GUIQuabetix.username + " to " + GUIQuabetix.opponent));
			}
		}
		if (finished && !isStalemate && messagenabler) {
			GUI.Label (new Rect (widthLimit / 2 - 200, heightLimit / 2 - 150, 400f, 300f), string.Empty, "box");
			GUI.Label (new Rect (widthLimit / 2 - 150, heightLimit / 2 - 100, 300f, 200f), winner + " is the winner.\n\nDo you want to start a new game?");
			if (GUI.Button (new Rect (widthLimit / 2 - 100, heightLimit / 2 + 60, 80f, 60f), "Yes")) {
				finished = false;
				// A round is credited to player1 only when the winner's name equals player1; any
				// other winner counts for player2.
				if (winner == GUISettingss.player1) {
					rounds1++;
					currentplayer = 2;
				} else {
					rounds2++;
					currentplayer = 1;
				}
				// In online play the two players swap slots for the rematch. The one who was
				// player1 becomes player2 and does not move first, and the rounds go with them.
				if (GUISettingss.selectionMode == 2) {
					tempscore = rounds1;
					rounds1 = rounds2;
					rounds2 = tempscore;
					if (GUISettingss.player1 == GUIQuabetix.username) {
						GUISettingss.player2 = GUIQuabetix.username;
						GUISettingss.player1 = GUIQuabetix.opponent;
						GUISettingss.isMyTurn = false;
					} else {
						GUISettingss.player1 = GUIQuabetix.username;
						GUISettingss.player2 = GUIQuabetix.opponent;
						GUISettingss.isMyTurn = true;
					}
				}
				GUISettingss.startNewGame = true;
				gamestate = "RESTART";
				GUISettingss.chessEngine.Restart ();
				GUISettingss.playTimes = new float[2];
				GUISettingss.auxPlayList.Clear ();
				GUISettingss.playList.Clear ();
				GUISettingss.sanPlayList.Clear ();
				GUISettingss.sanAuxPlayList.Clear ();
				GUISettingss.round++;
				// Reloading the same scene runs Start again, which clears the dialog flags and,
				// online, restarts Listen.
				Application.LoadLevel (Application.loadedLevelName);
			}
			if (GUI.Button (new Rect (widthLimit / 2 + 20, heightLimit / 2 + 60, 80f, 60f), "No")) {
				finished = true;
				// Hides every dialog until the next Start, so nothing is drawn during the scene
				// change.
				messagenabler = false;
				if (GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin) {
					StopGame ();
				}
				GUISettingss.chessEngine.Restart ();
				GUISettingss.playTimes = new float[2];
				GUISettingss.auxPlayList.Clear ();
				GUISettingss.playList.Clear ();
				GUISettingss.sanPlayList.Clear ();
				GUISettingss.sanAuxPlayList.Clear ();
				GUISettingss.round = 1;
				Application.LoadLevel ("Settings");
			}
		}
		if (finished && isStalemate && messagenabler) {
			GUI.Label (new Rect (widthLimit / 2 - 200, heightLimit / 2 - 150, 400f, 300f), string.Empty, "box");
			GUI.Label (new Rect (widthLimit / 2 - 150, heightLimit / 2 - 100, 300f, 200f), "The match ended in draw.\n\nDo you want to start a new game?");
			// A draw adds to neither rounds count, but online the slots and rounds still swap as
			// after a win.
			if (GUI.Button (new Rect (widthLimit / 2 - 100, heightLimit / 2 + 60, 80f, 60f), "Yes")) {
				finished = false;
				isStalemate = false;
				if (GUISettingss.selectionMode == 2) {
					tempscore = rounds1;
					rounds1 = rounds2;
					rounds2 = tempscore;
					if (GUISettingss.player1 == GUIQuabetix.username) {
						GUISettingss.player2 = GUIQuabetix.username;
						GUISettingss.player1 = GUIQuabetix.opponent;
						GUISettingss.isMyTurn = false;
					} else {
						GUISettingss.player1 = GUIQuabetix.username;
						GUISettingss.player2 = GUIQuabetix.opponent;
						GUISettingss.isMyTurn = true;
					}
				}
				GUISettingss.startNewGame = true;
				gamestate = "RESTART";
				GUISettingss.chessEngine.Restart ();
				GUISettingss.playTimes = new float[2];
				GUISettingss.auxPlayList.Clear ();
				GUISettingss.playList.Clear ();
				GUISettingss.sanPlayList.Clear ();
				GUISettingss.sanAuxPlayList.Clear ();
				GUISettingss.round++;
				Application.LoadLevel (Application.loadedLevelName);
			}
			if (GUI.Button (new Rect (widthLimit / 2 + 20, heightLimit / 2 + 60, 80f, 60f), "No")) {
				finished = true;
				isStalemate = false;
				messagenabler = false;
				if (GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin) {
					StopGame ();
				}
				GUISettingss.chessEngine.Restart ();
				GUISettingss.playTimes = new float[2];
				GUISettingss.auxPlayList.Clear ();
				GUISettingss.playList.Clear ();
				GUISettingss.sanPlayList.Clear ();
				GUISettingss.sanAuxPlayList.Clear ();
				GUISettingss.round = 1;
				Application.LoadLevel ("Settings");
			}
		}
		// Shown only outside the Game scene, between LoadGame setting loading and the new scene
		// replacing this one.
		if (loading && Application.loadedLevelName != "Game") {
			GUI.Label (new Rect (widthLimit - 160, heightLimit - 50, 160f, 50f), "Loading...", CustomText);
		}
	}
	
	public virtual void ChatWindow (int windowID)
	{
		GUI.skin = chatskin;
		// The log fills the window above the input row, 85 units being kept for the title bar and
		// the text field.
		GUI.Label (new Rect (5f, 30f, chatwindowRect.width - 10f, chatwindowRect.height - 85f), chatLog);
		myText = GUI.TextField (new Rect (5f, chatwindowRect.height - 55f, chatwindowRect.width - 60f, 50f), myText);
		if (GUI.Button (new Rect (chatwindowRect.width - 55f, chatwindowRect.height - 55f, 50f, 50f), "Send") && myText != string.Empty) {
			SendChatMsg ();
		}
		// Called last, so the whole window can be dragged without taking clicks from the controls
		// above.
		GUI.DragWindow ();
	}
	
	public virtual void SendChatMsg ()
	{
		// The line is also added to the local log at once, because Listen ignores this player's
		// own echoed lines.
		StartCoroutine (SendMsg ("Send Message from " + GUIQuabetix.username + " to " + GUIQuabetix.opponent + " :" + myText));
		chatLog = chatLog + "\n" + (GUIQuabetix.username + "        ").Substring (0, 8) + ": " + myText;
		myText = string.Empty;
	}
	
	public virtual IEnumerator SendMsg (string msg)
	{
		// The same fields as in Listen, plus the line to post.
		WWWForm form = new WWWForm ();
		form.AddField ("ajx_user", GUIQuabetix.userid);
		form.AddField ("ajx_name", GUIQuabetix.status + GUIQuabetix.username);
		form.AddField ("ajx_last", GUIQuabetix.lastID);
		form.AddField ("ajx_zone", 0);
		form.AddField ("rnd", 36843314);
		form.AddField ("ajx_line", msg);
		form.AddField ("ajx_lbiu", "000");
		form.AddField ("ajx_lclr", 0);
		WWW hs_send = new WWW (GUIQuabetix.servername + "aroom.php", form);
		yield return hs_send;
		if (!string.IsNullOrEmpty (hs_send.error)) {
			print ("Error: " + hs_send.error);
		}
	}
	
	public virtual void StopGame ()
	{
		// StartCoroutine runs SendMsg up to its first yield at once, so the stop message is built
		// and sent before Logout clears loggedin.
		StartCoroutine (SendMsg ("Stop Game from " + GUIQuabetix.username + " to " + GUIQuabetix.opponent));
		StartCoroutine (Logout ());
		showchat = false;
		// With mode 0, OnGUI stops drawing the online row and the chat window.
		GUISettingss.selectionMode = 0;
	}
	
	public virtual IEnumerator Logout ()
	{
		GUISettingss.disabled = false;
		// Cleared before the request, which also ends the Listen loop at its next check.
		GUIQuabetix.loggedin = false;
		WWW hs_out = new WWW (GUIQuabetix.servername + "logout.php?name=" + GUIQuabetix.userid);
		yield return hs_out;
		if (!string.IsNullOrEmpty (hs_out.error)) {
			print ("Error: " + hs_out.error);
		}
	}
	
	public virtual void SetOldValues ()
	{
		GUISettingss.oldPlayer1 = GUISettingss.player1;
		GUISettingss.oldPlayer2 = GUISettingss.player2;
		// Copies player1 into tempPlayer and the selection level into prevLevel along with the
		// snapshot.
		GUISettingss.tempPlayer = GUISettingss.player1;
		GUISettingss.prevLevel = GUISettingss.selectionLevel;
		GUISettingss.oldColorPlayer1 = GUISettingss.colorPlayer1;
		GUISettingss.oldColorPlayer2 = GUISettingss.colorPlayer2;
	}
	
	public virtual IEnumerator LoadGame ()
	{
		loading = true;
		// Waiting one frame lets OnGUI draw "Loading..." before the blocking scene load.
		yield return null;
		Application.LoadLevel ("Game");
	}
	
	/// <summary>
	/// Saving on pause as well as on quit covers platforms that may end a paused app without a quit
	/// call.
	/// </summary>
	public virtual void OnApplicationPause (bool tpause)
	{
		SavePrefs ();
	}
	
	public virtual void OnApplicationQuit ()
	{
		SavePrefs ();
	}
	
	public virtual void SavePrefs ()
	{
		// Refreshes the chess* strings first, or the stale values from the last save would be
		// written.
		SaveChessPreferences ();
		PlayerPrefs.SetString ("BoardState", GUISettingss.chessBoardState);
		PlayerPrefs.SetString ("PlayList", GUISettingss.chessPlayList);
		PlayerPrefs.SetString ("SANPlayList", GUISettingss.chessSANPlayList);
		PlayerPrefs.SetString ("PlayerTimes", GUISettingss.chessPlayerTimes);
		PlayerPrefs.SetString ("Passant", GUISettingss.chessPassant);
		PlayerPrefs.SetString ("Turn", GUISettingss.chessTurn);
		PlayerPrefs.SetString ("AgainstComputer", GUISettingss.chessAgainstComputer);
		PlayerPrefs.SetString ("Check", GUISettingss.chessCheck);
		PlayerPrefs.SetInt ("SelectionMode", GUISettingss.selectionMode);
		PlayerPrefs.SetInt ("SelectionSet", GUISettingss.selectionSet);
		PlayerPrefs.SetInt ("SelectionLevel", GUISettingss.selectionLevel);
		PlayerPrefs.SetString ("Player1", GUISettingss.player1);
		PlayerPrefs.SetString ("Player2", GUISettingss.player2);
		PlayerPrefs.SetFloat ("VolumeFX", GUISettingss.volumeFX);
		PlayerPrefs.SetFloat ("VolumeBG", GUISettingss.volumeBG);
		// PlayerPrefs has no bool type, so flags are stored as 1 for true and 0 for false.
		PlayerPrefs.SetInt ("Drag", (!GUISettingss.dragnDrop) ? 0 : 1);
		PlayerPrefs.SetInt ("CanSave", (!GUISettingss.canSave) ? 0 : 1);
		PlayerPrefs.SetInt ("PieceColor", GUISettingss.colorSelection);
		PlayerPrefs.SetInt ("Round", GUISettingss.round);
	}
	
	public virtual void SaveChessPreferences ()
	{
		GUISettingss.chessBoardState = GUISettingss.chessEngine.GetStateAsString ();
		GUISettingss.chessPlayList = GetPlaylistAsString ();
		GUISettingss.chessSANPlayList = GetSanPlaylistAsString ();
		// Stored as "first-second", e.g. clock values 12.5 and 30 become "12.5-30".
		GUISettingss.chessPlayerTimes = GUISettingss.playTimes [0].ToString () + "-" + GUISettingss.playTimes [1].ToString ();
		GUISettingss.chessPassant = GUISettingss.chessEngine.passantSquare.ToString ();
		GUISettingss.chessTurn = GUISettingss.chessEngine.GameTurn;
		GUISettingss.chessAgainstComputer = GUISettingss.chessEngine.isAgainstComputer.ToString ();
		GUISettingss.chessCheck = GUISettingss.chessEngine.InCheck.ToString ();
	}
	
	public virtual string GetPlaylistAsString ()
	{
		string text = string.Empty;
		// Joins the entries with commas and no trailing comma; entries "a" and "b" give "a,b", and
		// an empty list gives an empty string.
		for (int i = 0; i < GUISettingss.playList.length; i++) {
			text = text + GUISettingss.playList [i];
			if (i != GUISettingss.playList.length - 1) {
				text = text + ",";
			}
		}
		return text;
	}
	
	public virtual string GetSanPlaylistAsString ()
	{
		string text = string.Empty;
		for (int i = 0; i < GUISettingss.sanPlayList.length; i++) {
			text = text + GUISettingss.sanPlayList [i];
			if (i != GUISettingss.sanPlayList.length - 1) {
				text = text + ",";
			}
		}
		return text;
	}
}
