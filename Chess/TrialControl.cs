using System;
using UnityEngine;

[Serializable]
public class TrialControl : MonoBehaviour
{
    [NonSerialized]
    public static int movescounter;
    /// <summary>
    /// Last frame's count; lets the block below run only in frames where movescounter changed.
    /// </summary>
    private int prevmovcount;

    public virtual void Start()
    {
        // Static, so it keeps its value across scene loads unless reset here.
        TrialControl.movescounter = 0;
        this.prevmovcount = 0;
    }

    public virtual void Update()
    {
        // Runs when the count passes nine, e.g. 9 to 10, while GUIAbout.unlocked is false.
        if (TrialControl.movescounter > 9 &&
            this.prevmovcount != TrialControl.movescounter &&
            !Boo.Lang.Runtime.RuntimeServices.ToBool(GUIAbout.unlocked))
        {
            GUISettingss.startNewGame = true;
            GUISettingss.chessEngine.Restart();
            ChessManager.turnComplete = true;
            GUISettingss.chessEngine.IsFinished = true;
            
            Application.LoadLevel("About");
        }
        this.prevmovcount = TrialControl.movescounter;
    }
}
