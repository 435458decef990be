/*
 * Tracks a chess game for display and history: each frame it runs the clock of the side whose turn
 * the engine reports, and it watches the engine's move arrays for a move flagged complete at index
 * 9. AddPlay turns such an array into a long-notation entry and a SAN entry, pushes them onto the
 * shared stacks, detects mate, check and stalemate, and may start the computer's reply. UndoPlay
 * and RedoPlay move entries between the main stacks and the auxiliary stacks and replay them
 * through the engine, gated by canMoveHistory. Each change to the history rebuilds the printed
 * move list.
 */
using UnityEngine;
using System.Collections;
using System;

[System.Serializable]
public class GameMonitor : MonoBehaviour {

    /// <summary>
    /// Cleared when the game ends and while an undo or redo runs, blocking further history steps
    /// and the computer's automatic reply.
    /// </summary>
    public bool canMoveHistory = true;
    

    string historicPlay;
    string lastPlay;
    /// <summary>
    /// Time.time minus the side's stored seconds, taken when its turn starts, so that side's clock
    /// resumes from its total and skips time spent on the other turn.
    /// </summary>
    float whiteOffsetTime;
    float blackOffsetTime;
    bool isWhiteTurn;
	/// <summary>
	/// Engine move array being processed; while it is non-null, Update picks up no other move.
	/// Indices used: 0 piece letter, 1 from square, 2 to square, 3 captured piece or "n", 4 en
	/// passant "y", 5 check, 6 mate, 7 stalemate, 8 promotion piece, 9 "y" when the move is
	/// complete.
	/// </summary>
	string [] tempPlayArr = null;


	int counter;
	string strCounter;
		
	//counters
	int i;
	
	string strPlay;
	
	ChessManager manager;
	
	CameraControl camControl;

    /// <summary>
    /// Turned off at mate or stalemate, freezing both clocks.
    /// </summary>
    bool canCount;

    /// <summary>
    /// Stack size recorded after an undo or redo; ResumeComputer compares against it to detect a
    /// later history step.
    /// </summary>
    int prevLength;

    string sanMove;

    AudioSource myAudio;


	
	// Use this for initialization
	public virtual  void Start () {

        // Sound played on each undo and redo.
        myAudio = audio;

        canCount = true;

        strPlay = string.Empty;

        camControl = Camera.main.GetComponent(typeof(CameraControl)) as CameraControl;

        manager = GameObject.Find ("ChessBoard").GetComponent(typeof(ChessManager)) as ChessManager;
		
		GUISettingss.printedList = string.Empty;	
		
		historicPlay = string.Empty;
		
		lastPlay = string.Empty;
		
		tempPlayArr = null;
		
		UpdatePrintedList();

        // An odd number of recorded moves seeds the flag as true; the flag only decides whether
        // Update resets a side's offset on the first frame it sees that side's turn.
        if (GUISettingss.sanPlayList != null)
            this.isWhiteTurn = (!(GUISettingss.sanPlayList.length % 2 == 0));
		
	}
	
	// Update is called once per frame
	public virtual  void Update () {

        if (GUISettingss.gameReady)
        {
            //updates the jogadas counter
            if (GUISettingss.chessEngine.GameTurn.Contains("hite") && canCount)
            {
                // First frame of white's turn: if white has 30 s stored and the turn arrives at
                // Time.time 100, the offset is 70, so at 105 the clock reads 35.
                if (!isWhiteTurn)
                {
                    isWhiteTurn = true;
                    whiteOffsetTime = Time.time - GUISettingss.playTimes[0];
                }
                GUISettingss.playTimes[0] = Time.time - whiteOffsetTime;

            }
            else if (GUISettingss.chessEngine.GameTurn.Contains("lack") && canCount)
            {
                if (isWhiteTurn)
                {
                    isWhiteTurn = false;

                    blackOffsetTime = Time.time - GUISettingss.playTimes[1];
                }
                GUISettingss.playTimes[1] = Time.time - blackOffsetTime;
            }


            // The engine's move is checked before the player's move, and only one is taken per
            // frame.
            if (tempPlayArr == null && GUISettingss.chessEngine.gameMove != null && GUISettingss.chessEngine.gameMove[9] == "y")
            {
                tempPlayArr = GUISettingss.chessEngine.gameMove;
                // StartCoroutine runs AddPlay synchronously up to its first yield, so the array is
                // fully read before the engine output is cleared below.
                StartCoroutine(AddPlay());

                //clear the engine output
                GUISettingss.chessEngine.gameMove = null;
            }
            else if (tempPlayArr == null && GUISettingss.chessEngine.myGameMove != null && GUISettingss.chessEngine.myGameMove[9] == "y")
            {
                tempPlayArr = GUISettingss.chessEngine.myGameMove;
                // As above, AddPlay has consumed the array before both references are set to null.
                StartCoroutine(AddPlay());

                //clear the engine output
                tempPlayArr = GUISettingss.chessEngine.myGameMove = null;
            }

        }

	}
	
	
	//adds a new play on the historic list
	public virtual IEnumerator AddPlay()
	{
		//clears the last play before building the new one
		lastPlay = string.Empty;

        // A leading "P" is dropped, so pawn moves read "e4" rather than "Pe4".
        sanMove = GUISettingss.chessEngine.sanMove;

        if (sanMove[0] == 'P')
            sanMove = sanMove.Substring(1);
		
		//assign the current temp player side
		strPlay = GUISettingss.playList.length % 2 != 0 ? "black-" : "white-";

        // A new move discards the pending redo entries in the auxiliary long-notation stack.
        GUISettingss.auxPlayList.Clear();

        //verify and builds the historic play equivalent from the engine returned bits

        if (tempPlayArr[1][0] == 'e' && tempPlayArr[2][0] == 'g' && (tempPlayArr[0] == "K"))
        {
            //castle on the right side
            lastPlay = "O-O";
            strPlay += "king-" + tempPlayArr[1] + "-" + tempPlayArr[2] + "-";
            strPlay += GUISettingss.playList.length % 2 != 0 ? "black-" : "white-";
            strPlay += "rook-h" + tempPlayArr[1][1] + "-f" + tempPlayArr[2][1];
        }
        else if (tempPlayArr[1][0] == 'e' && tempPlayArr[2][0] == 'c' && tempPlayArr[0] == "K")
        {
            //castle on the left side
            lastPlay = "O-O-O";
            strPlay += "king-" + tempPlayArr[1] + "-" + tempPlayArr[2] + "-";
            strPlay += GUISettingss.playList.length % 2 != 0 ? "black-" : "white-";
            strPlay += "rook-a" + tempPlayArr[1][1] + "-d" + tempPlayArr[2][1];
        }


		//if the move was not a castle, execute the normal procedure
		if(lastPlay.Equals(string.Empty))
		{
			if(tempPlayArr[0] != "P")
			{
				lastPlay+=tempPlayArr[0];
				
				if(tempPlayArr[0]=="R")
					strPlay += "rook-";
				else if(tempPlayArr[0]=="N")
					strPlay += "knight-";
				else if(tempPlayArr[0]=="B")
					strPlay += "bishop-";
				else if(tempPlayArr[0]=="Q")
					strPlay += "queen-";
				else
					strPlay += "king-";
			}
			else
				strPlay += "pawn-";
			
			//adds the current from-to position code
			strPlay += tempPlayArr[1] + "-" + tempPlayArr[2];

			lastPlay += tempPlayArr[1] + "-";
			
			//checks if the play was a capture
			if(tempPlayArr[3] != "n")
			{
				lastPlay += "x";
				if(tempPlayArr[3] != "P")
					lastPlay+=tempPlayArr[3];
			}
			
			lastPlay += tempPlayArr[2];
			
			//check for en passant
			lastPlay += tempPlayArr[4] == "y" ? "e.p." : string.Empty;

            sanMove += tempPlayArr[4] == "y" ? "e.p." : string.Empty;
			
			// A promotion appends the piece letter to the long entry and "=" plus the letter to
			// the SAN.
			if(tempPlayArr[8] != "n")
			{
				lastPlay += tempPlayArr[8];
                sanMove += "=" + tempPlayArr[8];

			}
		}

        
			//verifies if the play was a mate or even a draw
		if(tempPlayArr[6] != "n")
        {
            lastPlay += "#";
            sanMove += "#";

            canCount = false;
            canMoveHistory = false;

            GUINavegation.winner = string.Empty;

            // The winner is taken from the turn text and settings at the moment the mate is
            // recorded; a turn containing "computer" names the computer.
            if (GUISettingss.chessEngine.GameTurn.Contains("computer"))
                GUINavegation.winner = "Computer";
            else
            {
                if (GUISettingss.selectionMode == 2)
                {
                    if(!GUISettingss.isMyTurn)
                        GUINavegation.winner = GUIQuabetix.username;
                    else
                        GUINavegation.winner = GUIQuabetix.opponent;
                }
                else if (GUISettingss.selectionMode == 1)
                {
                    if(GUISettingss.chessEngine.GameTurn.Equals("white"))
                        GUINavegation.winner = GUISettingss.player1;
                    else
                        GUINavegation.winner = GUISettingss.player2;
                }
                // Against the computer the player has the light pieces as player1 and the dark
                // ones as player2.
                else
                    GUINavegation.winner = GUISettingss.colorSelection == 0 ? GUISettingss.player1 : GUISettingss.player2;
            }



			GUINavegation.finished = true;
			
			camControl.PlayCheckMate();
		}
		else if(tempPlayArr[5] != "n")
		{
			lastPlay += "+";

            sanMove += "+";
			camControl.PlayCheck();
		}
		else if(tempPlayArr[7] != "n") //stalemate
		{
			lastPlay += "!";
			
			canCount = false;
			
			camControl.PlayCheckMate();
			
			canMoveHistory = false;
			
			GUINavegation.finished = true;
			GUINavegation.isStalemate = true;
		}
		
		// Both stacks grow together, keeping the long and SAN histories index-aligned.
		GUISettingss.playList.Push(lastPlay);
        GUISettingss.sanPlayList.Push(sanMove);
		
		tempPlayArr = null;
		
		UpdatePrintedList();
		
		GUISettingss.chessEngine.sanMove = string.Empty;
		
		//calls the computer to play
		if(!GUINavegation.finished  && canMoveHistory && GUISettingss.chessEngine.GameTurn.Contains("computer"))
		{
            if(GUISettingss.dragnDrop)
			    yield return new WaitForSeconds(.25f);
            else
                yield return new WaitForSeconds(.75f);
		
			GUISettingss.chessEngine.CalculateMyMove();
		}
	}
	
	
	//undos the last play made and make everything on its way to origin
	public virtual IEnumerator UndoPlay()
	{
		// Stops when there is nothing to undo or another history step is still running.
		if(GUISettingss.playList.length == 0 || !canMoveHistory)
			yield break;
			
		myAudio.volume = GUISettingss.volumeFX;
		myAudio.Play();
	
		lastPlay = string.Empty;
		
		strPlay = string.Empty;

        // Destroys the objects held in replayPiece and replayCastlePiece, if any, before the board
        // changes.
        if (GUISettingss.replayPiece)
            Destroy(GUISettingss.replayPiece);
        if (GUISettingss.replayCastlePiece)
            Destroy(GUISettingss.replayCastlePiece);
				
		manager.selectedSquare = null;
		
		historicPlay = GUISettingss.playList.Pop() as string;

        canMoveHistory = false;

		
		//a finished game can't be undone
		if(historicPlay.Contains("#") || historicPlay.Contains("!"))   
		{
			GUISettingss.playList.Push(historicPlay);  
			yield break;
		}
		else
		{

            GUISettingss.sanAuxPlayList.Push(GUISettingss.sanPlayList.Pop());

			GUISettingss.auxPlayList.Push(historicPlay);
			
			//undos the move made
			if(historicPlay.Contains("+"))
				GUISettingss.chessEngine.UndoHistoricMove(historicPlay.Substring(0, historicPlay.Length-1), GUISettingss.playList.length % 2 == 0);
			else if(GUISettingss.playList.length > 0 && ((GUISettingss.playList[GUISettingss.playList.length-1] as string).Contains("+")))
				GUISettingss.chessEngine.UndoHistoricMove(historicPlay + "+", GUISettingss.playList.length % 2 == 0);
			else
				GUISettingss.chessEngine.UndoHistoricMove(historicPlay, GUISettingss.playList.length % 2 == 0);

			UpdatePrintedList();
			// Pauses before canMoveHistory is restored, so repeated clicks can't overlap history
			// steps.
			yield return new WaitForSeconds(.6f);       	

        }


        prevLength = GUISettingss.playList.length;

        // Started before the flag is restored, but its 1.5 s wait means it reads the flag after it
        // is set.
        StartCoroutine(ResumeComputer());

        canMoveHistory = true;

		
	}
	
    public virtual IEnumerator ResumeComputer()
    {
        yield return new WaitForSeconds(1.5f);

        // Resumes only if no other undo or redo changed the stack in the meantime; a second undo
        // within 1.5 s lowers the length and cancels the first call.
        if (canMoveHistory && prevLength == GUISettingss.playList.length &&GUISettingss.chessEngine.GameTurn.Contains("computer"))
            GUISettingss.chessEngine.CalculateMyMove();
    }
	
	//plays the pieces back
	public virtual IEnumerator RedoPlay()
	{
		if(GUISettingss.auxPlayList.length == 0 || !canMoveHistory)
			yield break;
		
		myAudio.volume = GUISettingss.volumeFX;
		myAudio.Play();
		
		manager.selectedSquare = null;
		
		lastPlay = string.Empty;
		
		strPlay = string.Empty;		
		
		canMoveHistory = false;
		
		historicPlay = GUISettingss.auxPlayList.Pop() as string;
		
		// Moves the entry back onto the main stacks, keeping the SAN and long notation in step.
		GUISettingss.playList.Push(historicPlay);

        GUISettingss.sanPlayList.Push(GUISettingss.sanAuxPlayList.Pop());
		
		// After pushing, an odd count means the redone move was white's.
		GUISettingss.chessEngine.RedoHistoricMove(historicPlay, GUISettingss.playList.length % 2 != 0);
		
		UpdatePrintedList();
		
		yield return new WaitForSeconds(.6f);
	
		prevLength = GUISettingss.playList.length;

		StartCoroutine(ResumeComputer());
		
		canMoveHistory = true;
	}
	
	
	//updates the printed list of jogadas
	public virtual  void UpdatePrintedList()
	{
		// Rebuilds the list from scratch, pairing SAN moves per line under a move number; three
		// moves give "1. e4 e5\n2. Nf3".
		GUISettingss.printedList = string.Empty;

        counter = 0;

        for (i = 0; i < GUISettingss.sanPlayList.length; i++)
        {
            if (i % 2 == 0)
            {
                counter++;

                strCounter = counter.ToString();

                GUISettingss.printedList += strCounter + ". " + (GUISettingss.sanPlayList[i] as string);
            }
            else
                GUISettingss.printedList += " " + (GUISettingss.sanPlayList[i] as string) + "\n";
        }

        // counter ends as the number of numbered lines, that is, the full moves started.
        TrialControl.movescounter = counter;
	}
}
