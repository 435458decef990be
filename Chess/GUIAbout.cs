/*
 * Draws the About screen with Unity's immediate-mode GUI. A timed sequence cycles a game logo, a
 * "Created by" caption and a second logo, while the text, title and buttons are laid out according
 * to whether the static unlocked flag reads true. Start resets the chess engine, starts the
 * TimeSequencer coroutine that advances seqstate every two seconds, and builds the email subject
 * and layout sizes that OnGUI then reads every frame. OnGUI scales everything from a virtual width
 * of GUISettingss.widthLimit to the real screen width.
 */
using System;
using System.Collections;
using System.Collections.Generic;
[System.Serializable]
public class GUIAbout : UnityEngine.MonoBehaviour
{
	public UnityEngine.GUIStyle CustomTextBox;
	public UnityEngine.GUIStyle CustomText;
	public UnityEngine.GUIStyle TitleText;
	public int offy;
	public int seqstate;
	public UnityEngine.GUISkin skinrest;
	public UnityEngine.Texture2D quabeTixLogo;
	public UnityEngine.Texture2D GameLogo;
	private int gameLogoSize;
	private int quabeTixLogoSize;
	public string messageString;
	private int yShift;
	public string emailSubject;
	public string appStore;
	public string liteHD;
	public string device;
	/// <summary>
	/// Read through Convert.ToBoolean, so a null value counts as false; it picks the title, message
	/// and button set in OnGUI.
	/// </summary>
	[System.NonSerialized]
	public static object unlocked;
	[System.NonSerialized]
	public static bool amznVersion;
/// <summary>
/// appStore and device hold placeholders and emailSubject stays empty until Start fills them.
/// </summary>
public GUIAbout () {
	messageString = String.Empty;
	emailSubject = String.Empty;
	appStore = "NA";
	liteHD = String.Empty;
	device = "NA";
}
    // Use this for initialization
   public virtual void  Start (){
    GUISettingss.chessEngine.Restart();
	ChessManager.turnComplete = true;
	GUISettingss.chessEngine.IsFinished = true;
	offy = 0;
	seqstate = 0;
	StartCoroutine(this.TimeSequencer());
	// appStore and liteHD are one-word tags used only inside the email subject.
	appStore = PlayIntroSound.sAmzn ? "A" : "G";
	liteHD =  PlayIntroSound.sLite ? "Lite" : "HD";
  		device = UnityEngine.SystemInfo.deviceModel;
	// Spaces are pre-encoded as %20, and the device model escaped, because the subject goes
	// straight into a mailto URL.
	emailSubject = "Chess"+"%20"+liteHD+"%20"+PlayIntroSound.gameversion+"."+appStore+"%20"+Uri.EscapeDataString(device);
	// Screens up to 1024 pixels wide get smaller logos (384 and 320) and no shift. Wider screens
	// get 512 and 384, and a yShift of 120 pushes the text and buttons down, with the caption
	// moved by half of it.
	if (UnityEngine.Screen.width <= 1024)
		{
			gameLogoSize = 384;
			quabeTixLogoSize = 320;
			yShift = 0;
		}
	else
	{
		gameLogoSize = 512;
		quabeTixLogoSize = 384;
		yShift = 120;
	}
    }
 public virtual void  OnGUI (){
   // Scales x and y uniformly by Screen.width / widthLimit, so every Rect below is in virtual
   // units. For example, on a screen twice widthLimit wide, a 140 by 60 button draws at 280 by
   // 120. The rotation is zero degrees, so the matrix only scales.
   UnityEngine.GUI.matrix = UnityEngine.Matrix4x4.TRS(UnityEngine.Vector3.zero, UnityEngine.Quaternion.AngleAxis(0, new UnityEngine.Vector3(0,1,0)), new UnityEngine.Vector3(1f*UnityEngine.Screen.width/GUISettingss.widthLimit,1f*UnityEngine.Screen.width/GUISettingss.widthLimit,1));
	// The virtual width, used for horizontal centring.
	int width = GUISettingss.widthLimit;
	UnityEngine.GUI.skin = skinrest;
		
	// Only one of the three sequence items draws per frame, picked by seqstate 0, 1 or 2.
	if (seqstate==0)
  	UnityEngine.GUI.Box(new UnityEngine.Rect(width*0.5f-gameLogoSize*0.5f,60,gameLogoSize,gameLogoSize), GameLogo);	
  	if (seqstate==1)
  	UnityEngine.GUI.Label(new UnityEngine.Rect(width*0.5f-200,220+yShift*0.5f,400,80), "Created by",TitleText);
  	if (seqstate==2)
  	UnityEngine.GUI.Box(new UnityEngine.Rect(width*0.5f-quabeTixLogoSize*0.5f,80,quabeTixLogoSize,quabeTixLogoSize), quabeTixLogo);
  	
  	System.String str = null;
  	if (System.Convert.ToBoolean(unlocked))  {
  	str = "Thank you for supporting our developing efforts.\n\nSend your questions or comments to info@studio.example.\n\nFind more games and information at www.studio.example.";
  	UnityEngine.GUI.Label(new UnityEngine.Rect(width/2-200,80,400,80), "Chess", TitleText);
  	}
  	else
  	{
  	str = "If you enjoy this game and want to play the unlimited version, please support our efforts by purchasing the Chess HD game on the App Store.\n\nFind more games and information at www.studio.example.";
  	UnityEngine.GUI.Label(new UnityEngine.Rect(width/2-200,80,400,80), "Chess Lite", TitleText);
  	}
  	UnityEngine.GUI.Label(new UnityEngine.Rect(width/2-60,110,400,80), "Version "+PlayIntroSound.gameversion, CustomText);
  	UnityEngine.GUI.Label(new UnityEngine.Rect(width/2-320,340+yShift,490,400), str, CustomText);
  	// Unlocked shows two buttons, Email and More Games. Otherwise Buy Now is added above them and
  	// the other two sit 30 units lower.
  	if(System.Convert.ToBoolean(unlocked))  {
  		if (UnityEngine.GUI.Button(new UnityEngine.Rect(width/2+180,410+yShift,140,60), "Email"))
			UnityEngine.Application.OpenURL("mailto:info@studio.example?subject="+emailSubject);
  		if (UnityEngine.GUI.Button(new UnityEngine.Rect(width/2+180,340+yShift,140,60), "More Games"))
  			if (amznVersion)
	  			UnityEngine.Application.OpenURL("http://www.amazon.com/gp/mas/dl/android?p=com.quabetix.ChessHD&showAll=1");
  			else
		  		UnityEngine.Application.OpenURL("market://search?q=quabetix");
		
	}
  	else
  	{
  		if (UnityEngine.GUI.Button(new UnityEngine.Rect(width/2+180,300+yShift,140,60), "Buy Now"))
	  		if (amznVersion)
		  		UnityEngine.Application.OpenURL("http://www.amazon.com/gp/mas/dl/android?p=com.quabetix.ChessHD");
  			else
		  		UnityEngine.Application.OpenURL("market://details?id=com.quabetix.ChessHD");
  		if (UnityEngine.GUI.Button(new UnityEngine.Rect(width/2+180,440+yShift,140,60), "Email"))
			UnityEngine.Application.OpenURL("mailto:info@studio.example?subject="+emailSubject);
  		if (UnityEngine.GUI.Button(new UnityEngine.Rect(width/2+180,370+yShift,140,60), "More Games"))
  			if (amznVersion)
	  			UnityEngine.Application.OpenURL("http://www.amazon.com/gp/mas/dl/android?p=com.quabetix.ChessHD&showAll=1");
  			else
		  		UnityEngine.Application.OpenURL("market://search?q=quabetix");
  		
			}
}
    /// <summary>
    /// Advances seqstate 0, 1, 2, 0 and so on every two seconds, for 99 steps or about 198 seconds,
    /// then ends. Since 99 is a multiple of 3, seqstate ends at 0 and the game logo stays on
    /// screen.
    /// </summary>
    public virtual System.Collections.IEnumerator TimeSequencer (){
    	int ctr = 1;
    	while(ctr < 100)
    	{
    		yield return new UnityEngine.WaitForSeconds (2);
    		++seqstate;
    		if (seqstate>2)
    		seqstate=0;
    		++ctr;	
    	}
    }
}
