/*
 * Runs an online chess lobby over a chat-room web server, with invitations sent as plain text
 * messages that start with a protocol prefix. Update starts Login when the settings selection mode
 * changes to 2. Login picks a random device-based name that is not already listed, registers it,
 * stores the user id it gets back, and then starts Beacon, which launches Beam every two seconds.
 * Beam refreshes friendslist, statuslist and lastID and reacts to invitation messages. OnGUI draws
 * the player list or an invitation dialog, depending on invited and invitedby. Once a game is
 * agreed, Gotoplay resets the shared game state and loads the Game scene.
 */
using UnityEngine;
using System.Collections;
using System;

[System.Serializable]
public class GUIQuabetix : MonoBehaviour
{
	public Vector2 scrollViewVector = Vector2.zero;
	public string errorstring = string.Empty;
	public string msgstring = string.Empty;
	/// <summary>
	/// Static, so every instance shares it. Beacon keeps polling only while it is true, and any
	/// request error or Logout clears it.
	/// </summary>
	public static bool loggedin = false;
	public string[] friendslist;
	public string[] statuslist;
	public int selectfriend;
	public GUIStyle listStyle;
	public GUIStyle listStyleCopy;
	/// <summary>
	/// Name of the player who invited us. While it or invited is non-empty, OnGUI shows the
	/// invitation dialog instead of the player list.
	/// </summary>
	public string invitedby = string.Empty;
	/// <summary>
	/// Name of the player we invited and are waiting on. Beam clears it on a refusal, a version
	/// mismatch, or after the player is missing from the list too many times.
	/// </summary>
	public string invited = string.Empty;
	public static string username = string.Empty; 
	public static string password = string.Empty;  
	public static string userid = string.Empty;   
	/// <summary>
	/// Message cursor. It is sent with every room request and replaced by the text before the first
	/// '^' of each Beam response, starting from "0".
	/// </summary>
	public static string lastID = "0";
	public static string servername = "http://www.quabetix.com/ChessRoom/";
	/// <summary>
	/// Prefix of every invitation message. A receiver compares it with its own value to detect a
	/// different game version.
	/// </summary>
	public static string protocol = "001"; 
	/// <summary>
	/// Status prefix ending in '#', which is joined to the username when reporting to the server,
	/// for example "available#" or "playing#".
	/// </summary>
	public static string status = string.Empty;
	public static string opponent = string.Empty;  
	private bool connected = false;
	/// <summary>
	/// Count of consecutive Beam responses that did not list the invited player.
	/// </summary>
	public float leaveTime = 0; 
	private int disconnCounter;
	/// <summary>
	/// Selection mode seen on the previous frame, so Update can start Login only when the mode
	/// changes to 2.
	/// </summary>
	private int prevMode;
	public GUISkin skinrest;
	public string usernameModel;
#region COROUTINES
	
	
	public virtual void Start ()
	{
	leaveTime = 0;
	// Without the unlock, the name shown reads as a trial account until Login replaces it with a
	// generated one.
	if (!Boo.Lang.Runtime.RuntimeServices.ToBool(GUIAbout.unlocked)) username = "Trial Account";
	GUISettingss.disabled = false;
	usernameModel = SystemInfo.deviceModel;
	// Spaces are removed so that the model can be used directly as the base of the generated
	// username.
	usernameModel = usernameModel.Replace(" ",string.Empty);
	// The else belongs to the inner if. On Android, any model containing Amazon or Kindle becomes
	// "Kindle" and every other model becomes "Android". Other platforms keep the stripped model
	// string.
	if (Application.platform == RuntimePlatform.Android)
		if (usernameModel.Contains("Amazon") || usernameModel.Contains("amazon") || usernameModel.Contains("Kindle") || usernameModel.Contains("kindle")) usernameModel = "Kindle";
		else usernameModel = "Android";
	}
	
	public virtual IEnumerator TestAgent ()
	{
		// Fetches a page and shows its body in the status label, so the result is visible without
		// a log.
		WWW agent = new WWW("http://www.quabetix.com/Chess/agent.php");
		yield return agent;
		errorstring = agent.text;
	}
			
	public virtual void Update ()
	{
	// Checking prevMode means Login runs once per entry into mode 2, not on every frame while the
	// mode stays at 2.
	if (GUISettingss.selectionMode == 2 && ! loggedin && prevMode != 2){ 
		
		StartCoroutine(Login());
	}
		
	prevMode = GUISettingss.selectionMode;
	}
	
	public virtual void OnGUI ()
	{

		// Scales the GUI so that a virtual width of widthLimit fills the screen. For example, a
		// limit of 800 on a 1600x900 screen gives a scale of 2.
		GUI.matrix = Matrix4x4.TRS (Vector3.zero, Quaternion.AngleAxis (0, new Vector3 (0, 1, 0)), new Vector3 (1f*Screen.width/GUISettingss.widthLimit, 1f*Screen.width/GUISettingss.widthLimit, 1));
		int adaptiveWidth = GUISettingss.widthLimit;
		// Integer arithmetic keeps the screen's aspect ratio. With the 800 limit on 1600x900, this
		// gives 800*900/1600 = 450.
		int adaptiveHeight = GUISettingss.widthLimit * Screen.height/Screen.width;
		GUI.skin = skinrest;
				
		// The else branches pair with the nearest if. Logged out shows only the status label.
		// Logged in with no pending invitation shows the lobby. Otherwise the invitation dialog is
		// shown.
		if (GUISettingss.selectionMode == 2)
		if (! loggedin) 
			GUI.Label (new Rect (adaptiveWidth/2-150, adaptiveHeight/2+180, 300, 400), errorstring);	
		else 
		if (invitedby == string.Empty && invited == string.Empty)	
		{

		GUI.enabled = false;
		GUI.Box (new Rect (adaptiveWidth/2-160, adaptiveHeight/2-170, 320, 264), string.Empty);	
		GUI.Box (new Rect (adaptiveWidth/2-160, adaptiveHeight/2-170, 320, 264), string.Empty);	
		GUI.enabled = true;
		GUI.Label (new Rect (adaptiveWidth/2-150, adaptiveHeight/2-210, 200, 40), "Online Players");	
		GUI.Label (new Rect (adaptiveWidth/2-160, adaptiveHeight/2+180, 320, 400), errorstring);	
		
		// The content height grows by 40 per player, so the view scrolls once the list is taller
		// than 250.
		scrollViewVector = GUI.BeginScrollView(new Rect (adaptiveWidth/2-150, adaptiveHeight/2-160, 300, 250), scrollViewVector, new Rect(0, 0, 260, friendslist.Length*40));	
		selectfriend = GUI.SelectionGrid (new Rect (0, 0, 260, friendslist.Length*40), selectfriend, friendslist, 1, listStyle);
		// Draws the status column over the right part of the name grid, using the same selection
		// index. Its return value is discarded, so only the name grid changes selectfriend.
		GUI.SelectionGrid (new Rect (160, 0, 100, friendslist.Length*40), selectfriend, statuslist, 1, listStyleCopy);
		GUI.EndScrollView ();
		
		if (GUI.Button (new Rect (adaptiveWidth/2-160, (int)(adaptiveHeight/2 + 110), 156, 60), "Invite")){	Invite();}
		if (GUI.Button (new Rect (adaptiveWidth/2+4, (int)(adaptiveHeight/2 + 110), 156, 60), "Logout")){	StartCoroutine (Logout());	}
		}
		else
		{
		GUI.enabled = false;
		GUI.Box (new Rect (adaptiveWidth/2-200, adaptiveHeight/2-160, 400, 240), string.Empty);	
		GUI.enabled = true;
		GUI.Label (new Rect (adaptiveWidth/2-180, adaptiveHeight/2-120, 360, 400), msgstring);	
		if (invited == string.Empty)
		{
		// The invitee plays second. The inviter's Beam sees the accepted message and calls
		// Gotoplay(1).
		if (GUI.Button (new Rect (adaptiveWidth/2-160, (int)(adaptiveHeight/2 + 120), 156, 60), "Yes"))
			{
				StartCoroutine (SendMsg (protocol 	+ " Invitation accepted from " + username + " to " + invitedby));	
				opponent = invitedby;
				Gotoplay (2);
			}
		if (GUI.Button (new Rect (adaptiveWidth/2+4, (int)(adaptiveHeight/2 + 120), 156, 60), "No"))
		{			
				StartCoroutine (SendMsg (protocol 	+ " Invitation denied from " + username + " to " + invitedby));
				msgstring = string.Empty;
				invitedby = string.Empty;
		
		}
		}
		else
		{

		// Shown while we are waiting on our own invitation. Cancelling clears both fields, so the
		// lobby comes back on the next frame.
		if (GUI.Button (new Rect (adaptiveWidth/2-80, (int)(adaptiveHeight/2 + 120), 160, 60), "Cancel"))
					{
						StartCoroutine(SendMsg (protocol 	+ " Invitation cancelled from " + username + " to " + invited));
						msgstring = string.Empty;
						invited = string.Empty;
						invitedby = string.Empty;
					}
		}
		}	
	}
	
	public virtual string PasswordField (Rect rectArea, string password)
	{
		string maskChar = "*";
		string orgpass;
		// Asterisks are drawn during repaint and mouse-down. Other events, such as key presses,
		// give the text field the real string, so edits apply to the actual password.
		if (Event.current.type == EventType.Repaint || Event.current.type == EventType.MouseDown) {
			orgpass = string.Empty;
			for (int i = 0; i < password.Length; i++) {
				orgpass += maskChar;
			}
		} else {
			orgpass = password;
		}
		// GUI.changed is reset first, so that it reflects only this text field and not earlier
		// controls.
		GUI.changed = false;
		orgpass = GUI.TextField (rectArea, orgpass);
		if (GUI.changed) {
			password = orgpass;
		}
		return password;
	}
		
public virtual void Gotoplay (int turn)
	{
		GUISettingss.onlinemode = true;
		// Turn 1 makes the local user player 1, who plays white and moves first. Any other value
		// makes the opponent player 1.
		if (turn == 1) 
		{
			GUISettingss.player1 = username;
			GUISettingss.player2 = opponent;
			GUISettingss.isMyTurn = true;
		}
		else
		{
			GUISettingss.player2 = username;
			GUISettingss.player1 = opponent;
			GUISettingss.isMyTurn = false;
		}
		GUISettingss.chessEngine.isAgainstComputer = false;
		GUISettingss.chessEngine.myColor = string.Empty;
		GUISettingss.chessEngine.Restart ();

		// Clears move history, timers and scores left over from an earlier game before the Game
		// scene loads.
		GUISettingss.playList.Clear ();
		GUISettingss.auxPlayList.Clear ();
		GUISettingss.sanPlayList.Clear ();
		GUISettingss.sanAuxPlayList.Clear ();
		GUISettingss.playTimes = new float[2];
		GUISettingss.printedList = string.Empty;
		GUISettingss.canSave = true;
		GUISettingss.startNewGame = true;
		GUISettingss.colorPlayer1 = "white";
		GUISettingss.colorPlayer2 = "black";
		GUISettingss.myturn = turn;
		// Later room requests report the user as playing, and Invite refuses to invite players
		// whose status is "playing".
		status = "playing" + "#";
		GUINavegation.currentplayer = 1;
		GUINavegation.score1 = 0;
		GUINavegation.score2 = 0;
		GUINavegation.rounds1 = 0;
		GUINavegation.rounds2 = 0;
		GUINavegation.turns1 = 0;
		GUINavegation.turns2 = 0;
		GUINavegation.gamestate = "RESTART";
		Application.LoadLevel("Game");
	}	

	public virtual IEnumerator Login ()
	{	
		// Without connectivity, no request is made. The controls are re-enabled and the message
		// fades after three seconds.
		if (Application.internetReachability == NetworkReachability.NotReachable) 
		{
			errorstring = "There is no Internet connectivity." + "\n\n" + "Please check and try again.";	
			GUISettingss.disabled =	false;
			GUIQuabetix.loggedin = false;
			StartCoroutine (FadeMessage ());
		} 
		else 
		{
		errorstring = "Connecting. Please wait...";	
		status = "available" + "#";
		GUISettingss.disabled =	true;
		connected = true;
		// Each pass generates a name, for example "AndroidLite537" (Range excludes 1000, so the
		// suffix is 100 to 999), and fetches the room list. connected is cleared after the fetch
		// and set again only if an entry contains the name, so the loop retries only on a name
		// clash. A request error exits through continue, because connected is already false.
		while (connected)
		{
				if (Boo.Lang.Runtime.RuntimeServices.ToBool(GUIAbout.unlocked)) username = usernameModel + UnityEngine.Random.Range(100,1000);
				else username = usernameModel + "Lite" + UnityEngine.Random.Range(100,1000);
				WWWForm firstForm = new WWWForm();
				firstForm.AddField ("ajx_user", 1);
				firstForm.AddField ("ajx_name", "checking" + "#" + "quabeTix");
				firstForm.AddField ("ajx_last", 0);
				firstForm.AddField ("ajx_zone", 0);
				firstForm.AddField ("rnd", 36843315);
				WWW newhs_send = new WWW(servername + "aroom.php", firstForm);
				yield return newhs_send;
				connected = false;
				if (! string.IsNullOrEmpty(newhs_send.error))
				{
				continue;
				}
				
				string result = newhs_send.text;
				// Drops everything up to and including the second '^' and appends '|'. The list
				// "a#Bob*x|b#Ann*y" then yields the entries "a#Bob" and "b#Ann".
				result = result.Substring(result.IndexOf("^") + 1);
				result = result.Substring(result.IndexOf("^") + 1) + "|";
				UnityScript.Lang.Array lines = new UnityScript.Lang.Array();

				while (result.Length > 1)
				{
				int entryEnd = result.IndexOf("*");
				if (entryEnd >= 0) lines.Push(result.Substring(0,entryEnd));
				result = result.Substring(result.IndexOf("|") + 1);
				}
				if (lines.length > 0)
				{
				int it = 0;
				while (it	<	lines.length)
				{

				string line = lines[it] as string;
				if (line.IndexOf(username) > -1) 
				{
					connected = true;
					errorstring = "Connected!!!";
					yield return null;
			    }
				it++;
				}
				}
				
				WWW hs_out = new WWW(servername + "logout.php?name=00001");
				yield return hs_out;
		}				
		if (! connected)
		{				
				// A plain login joins the status prefix and the name with no separator, for
				// example "available#Android537", escaped so that the '#' reaches the server.
				WWW hs_send = new WWW (servername + "blab.php?blab_name=" + Uri.EscapeDataString (GUIQuabetix.status + username));
				yield return hs_send;
				
				if (! string.IsNullOrEmpty(hs_send.error))
				{
				errorstring = "Error: " + hs_send.error;
				GUISettingss.disabled =	false;
				GUIQuabetix.loggedin = false;
				StartCoroutine (FadeMessage ());
				}
				else
				{
					string[] lines = hs_send.text.Split('\n');
				
					if (lines.Length > 8)
					{
				
					// The user id is on the eighth line, wrapped in script text. Removing the
					// wrapper turns "ajx_user=parseInt('42');" into "42".
					GUIQuabetix.userid = lines[7];
					GUIQuabetix.userid = GUIQuabetix.userid.Replace ("ajx_user=parseInt('", string.Empty);
					GUIQuabetix.userid = GUIQuabetix.userid.Replace ("');", string.Empty);
					GUIQuabetix.loggedin = true;
					errorstring = string.Empty;
					// Polling starts only after loggedin is set, because Beacon stops as soon as
					// it reads false.
					StartCoroutine (Beacon());
					}
					else 
					{
					errorstring = "User already connected." + "\n\n" + "Please wait and try again #1.";
						
					if (Application.platform == RuntimePlatform.OSXDashboardPlayer) errorstring = "Please download the stand alone version to play online.";
						
					GUISettingss.disabled =	false;
					GUIQuabetix.loggedin = false;
					StartCoroutine (FadeMessage ());
					}
				}
		}
		else
		{
					errorstring = "User already connected." + "\n\n" + "Please wait and try again #2.";
					
					if (Application.platform == RuntimePlatform.OSXDashboardPlayer) errorstring = "Please download the stand alone version to play online.";
					
					GUISettingss.disabled =	false;
					GUIQuabetix.loggedin = false;
					StartCoroutine (FadeMessage ());
		}
		}

	}		
	
	public virtual IEnumerator Beacon ()
	{
		// Beam is started, not awaited, so the 2-second spacing does not depend on how long each
		// request takes. The loop stops at the first check after loggedin becomes false.
		while (loggedin)
		{
		StartCoroutine (Beam());
		yield return new WaitForSeconds(2f);
		}
	}

	
	public virtual IEnumerator Beam ()
	{	
		WWWForm form = new WWWForm();
		form.AddField ("ajx_user", GUIQuabetix.userid);
		form.AddField ("ajx_name", status + username);
		form.AddField ("ajx_last", lastID);
		form.AddField ("ajx_zone", 0);
		form.AddField ("rnd", 36843314);
		
		WWW hs_send = new WWW(servername + "aroom.php", form);
		yield return hs_send;
		if (! string.IsNullOrEmpty(hs_send.error))
		{
			errorstring = "Error: " + hs_send.error;
			// A failed poll logs the user out locally, which also ends Beacon.
			GUISettingss.disabled =	false;
			GUIQuabetix.loggedin = false;
			StartCoroutine (FadeMessage ());
		}
		else
		{
			string result = hs_send.text;
			lastID = result.Substring(0,result.IndexOf("^"));
			result = result.Substring(result.IndexOf("^") + 1);
			// The response has three '^'-separated parts: cursor, messages and player list. A
			// trailing '|' is added so that the last entry of each part is terminated.
			string messages = result.Substring(0,result.IndexOf("^")) + "|";
			result = result.Substring(result.IndexOf("^") + 1)+ "|";
	
			UnityScript.Lang.Array lines = new UnityScript.Lang.Array();

			while (result.Length > 1)
			{
			int entryEnd = result.IndexOf("*");
			// Entries whose name contains "quabetix" in any case are dropped from the visible
			// player list.
			if (entryEnd >= 0 && result.Substring(0,entryEnd).ToLower().IndexOf("quabetix") < 0) lines.Push(result.Substring(0,entryEnd));
			result = result.Substring(result.IndexOf("|") + 1);
			}
			
			
			bool isstillin = false;
			if (lines.length > 0)
			{
			friendslist = new string[lines.length];
			this.statuslist = new string[lines.length];
			// A selection past the end of a shorter list moves to its last row.
			selectfriend = Math.Min (selectfriend, lines.length - 1);

			int it = 0;
			while (it	<	lines.length)
			{

				string line = lines[it] as string;
				
				int statusEnd = line.IndexOf("#");
				// A line without '#' gets an empty status, and the whole line is used as the name.
				this.statuslist[it] = statusEnd >= 0 ? line.Substring(0, statusEnd) : string.Empty;
				friendslist[it] = line.Substring(statusEnd+1);
				// Our own row is marked "me". Invite refuses it by comparing names.
				if (friendslist[it] == username) this.statuslist[it] = "me";
     			if (invited != string.Empty && invited == friendslist[it]) 	isstillin = true;
				it++;
			}
			}
			if (invited != string.Empty && ! isstillin)
			{
				this.disconnCounter++;
				// The invitation is dropped on the fourth consecutive miss, about eight seconds at
				// the beacon's rate. An empty list also counts as a miss.
				if (this.disconnCounter > 3)
				{
				errorstring = invited + " is not online.";
				invited = string.Empty;
				StartCoroutine (FadeMessage ());
				}	
			}
			else this.disconnCounter = 0;
			// Each message reads as id*...#sender*text|. For example, "5*x#Bob*001 Chess
			// invitation to Ann|" gives sender "Bob" and text "001 Chess invitation to Ann". Any
			// malformed piece stops parsing the rest of the batch.
			while (messages.Length > 1)
			{
				int idEnd = messages.IndexOf("*");
				if (idEnd < 0) break;
				string id = messages.Substring(0, idEnd);
				messages = messages.Substring(idEnd + 1);
				int nameStart = messages.IndexOf("#");
				int nameEnd = messages.IndexOf("*");
				if (nameStart < 0 || nameEnd <= nameStart) break;
				string sender = messages.Substring(nameStart + 1, nameEnd - nameStart - 1);
				messages = messages.Substring(nameEnd + 1);
				int msgEnd = messages.IndexOf("|");
				if (msgEnd < 0) break;
				string newmsg = messages.Substring(0, msgEnd);
				messages = messages.Substring(msgEnd + 1);
				
				if (invited == sender)
				{
					if (newmsg.IndexOf (protocol + " Invitation denied from " + invited + " to " + username) > -1)
					{
						errorstring = invited + " did not accept your invitation.";
						invited = string.Empty;
						StartCoroutine (FadeMessage ());
					}
				}
				
				if (invitedby == sender)
				if (newmsg.IndexOf (protocol + " Invitation cancelled from " + invitedby + " to " + username) > -1)
				{
					errorstring = "Invitation cancelled from " + invitedby;
					invitedby = string.Empty;
					StartCoroutine (FadeMessage ());
				}
			
				if (invited == sender)
				if (newmsg.IndexOf (protocol + " Invitation accepted from " + invited + " to " + username) > -1)
				{
					opponent = invited;
					Gotoplay (1);
				}
				// Both players invited each other. Each side compares the names, and the greater
				// name plays first. "Bob" versus "Ann" gives Bob turn 1 and Ann turn 2.
				if (invited == sender && newmsg.StartsWith (protocol, StringComparison.Ordinal))
					if (newmsg.IndexOf ("invitation to " + username) > -1)
					{
						opponent = invited;
						if (String.Compare(username, opponent) > 0)
							Gotoplay (1);
						else Gotoplay (2);
					}
				
				// An invitation is only offered when we have no pending invitation in either
				// direction. It is shown as the Yes/No dialog.
				if (invited == string.Empty && invitedby == string.Empty && newmsg.StartsWith (protocol, StringComparison.Ordinal))
				if (newmsg.IndexOf ("invitation to " + username) > -1)
				{
				invitedby = sender;
				msgstring = "You have been invited to play online by " + sender + ".\n\nDo you want to accept this invitation?";
				}
				
				// While busy with another player, any invitation from a different sender is
				// refused automatically.
				if (invited != sender && invited != string.Empty ||
					invitedby != sender && invitedby != string.Empty)
				{
					if (newmsg.StartsWith (protocol, StringComparison.Ordinal))
						if (newmsg.IndexOf ("invitation to " + username) > -1)
								StartCoroutine (SendMsg (protocol 	+ " Invitation denied from " + username + " to " + sender));
				}
				// An invitation without our protocol prefix is answered with a version-mismatch
				// message. A warning is shown only if we are idle.
				if (! newmsg.StartsWith (protocol, StringComparison.Ordinal))
					if (newmsg.IndexOf ("invitation to " + username) > -1)
					{
					StartCoroutine (SendMsg (protocol 	+ " Different protocols from " + username + " to " + sender));
					if (invited == string.Empty && invitedby == string.Empty)
					{
						errorstring = sender + " sent you an invitation from a different game version. Please make sure you have the latest version installed.";
						StartCoroutine (FadeMessage ());
					}
					}	
				
				
				if (invited == sender)
						if (newmsg.IndexOf (protocol + " Different protocols from " + invited + " to " + username) > -1)
						{
						errorstring = "Game versions are incompatible. Please make sure you have the latest game version installed.";
						invited = string.Empty;
						StartCoroutine (FadeMessage ());
						}
				
				// A message from the server's controller naming this user forces a logout and
				// clears any pending invitation.
				if (sender == "quabeTix controller") 
					if (newmsg.IndexOf ("Unallowed game version " + username) > -1)
						{
						errorstring = "You are now disconnected from the game server - Error 401";
						invited = string.Empty;
						invitedby = string.Empty;
						StartCoroutine (FadeMessage ());
						StartCoroutine (Logout ());
						}
			}

		}
	}
	
	public virtual void  Invite ()
	{
		errorstring = string.Empty;
		// Both checks read the same index that the name grid set. The status list gives "me" for
		// our own row, so self-invites are caught by name instead.
		if (friendslist[selectfriend] == username || statuslist[selectfriend] == "playing")	
			{
				if (friendslist[selectfriend] == username) errorstring = "Please invite another player";
				if (statuslist[selectfriend] == "playing") errorstring = "Please invite another player";
				StartCoroutine (FadeMessage ());
			} 
			else 
			{
				// Sends a line such as "001 Chess invitation to Bob". The receiver's Beam matches
				// it on "invitation to " plus its own name.
				StartCoroutine (SendMsg (protocol 	+ " " + "Chess" + " invitation to " + friendslist[selectfriend]));	
				
				// Setting invited switches OnGUI to the waiting dialog with its Cancel button.
				invited = friendslist[selectfriend];
				msgstring = "Waiting for a response from " + invited + ".";
			}
	}		
	
	public virtual IEnumerator  SendMsg (string msg)
	{	
		WWWForm form = new WWWForm();
		form.AddField ("ajx_user", userid);
		// Uses the same identity fields as Beam, plus the message text in ajx_line.
		form.AddField ("ajx_name", status + username);
		form.AddField ("ajx_last", lastID);
		form.AddField ("ajx_zone", 0);
		form.AddField ("rnd", 36843314);
		form.AddField ("ajx_line", msg);
		form.AddField ("ajx_lbiu", "000");
		form.AddField ("ajx_lclr", 0);	
		WWW hs_send = new WWW(servername + "aroom.php", form);
		yield return hs_send;
		if (! string.IsNullOrEmpty(hs_send.error))
			{
			errorstring = "Error: " + hs_send.error;
			StartCoroutine (FadeMessage ());
			}
	}
	
	public virtual IEnumerator  Logout ()
	{	
		// The local state below is reset even if the request fails. The error is only printed.
		WWW hs_out = new WWW(servername + "logout.php?name=" + userid);
		yield return hs_out;
		if (! string.IsNullOrEmpty(hs_out.error))
		{
				print ("Error: " + hs_out.error);
		}
			GUISettingss.disabled =	false;
			loggedin = false;
			// Leaving mode 2 returns the settings screen to mode 0, so Update can start a new
			// Login the next time mode 2 is selected.
			GUISettingss.selectionMode = 0;
	}
	
	/// <summary>
	/// Clears the status text three seconds after a message is set.
	/// </summary>
	public virtual IEnumerator FadeMessage ()
	{
		yield return new WaitForSeconds(3f);
		errorstring = string.Empty;
	}
#endregion
	
#region FUNCTIONS	

	public virtual IEnumerator SpeakString(string s) {
		// Only the listed macOS platforms wait two seconds. Everywhere else the coroutine ends at
		// once.
		if (Application.platform == RuntimePlatform.OSXDashboardPlayer || 
			Application.platform == RuntimePlatform.OSXEditor ||
			Application.platform == RuntimePlatform.OSXPlayer ||
			Application.platform == RuntimePlatform.OSXWebPlayer) 
			yield return new WaitForSeconds(2f);

    }
#endregion
}
