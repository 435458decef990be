/*
 * Makes one chess piece follow the shared engine in GUISettingss.chessEngine and, in drag-and-drop
 * mode, lets a touch pick it up and drop it on a square. Each frame, Update polls string records
 * the engine fills for captures, history, castling and moves; a piece whose colour, type and
 * square match a record acts on it and clears it. A touch goes through InMouseDown, InMouseDrag
 * and InMouseUp in that order, guarded by the static grabbed flag. ConvertCoordinates and
 * ConvertToBoardBlock turn a world position into the square name that boardPos holds.
 */
using System;
[System.Serializable]
public class PieceControl : UnityEngine.MonoBehaviour
{
	public PieceControl() : base()
	{
		constOffset = 5.6f;
		movSpeed = 8;
		isTurn = true;
	}
	/// <summary>
	/// Half the board's width in world units. A position whose x or z magnitude exceeds it is
	/// treated as off the board.
	/// </summary>
	private float constOffset;
	/// <summary>
	/// Squares per world unit, set in Start: the board's eight squares span twice constOffset.
	/// ConvertCoordinates multiplies by it.
	/// </summary>
	private float constLenght;
	private float movSpeed;
	[System.NonSerialized]
	public static bool grabbed;
	private string pieceColor;
	private string pieceType;
	/// <summary>
	/// Current square name, computed in Start and rewritten whenever the piece moves; every engine
	/// record is matched against it.
	/// </summary>
	private string boardPos;
	private bool isTurn;
	private int destinationX;
	private int destinationZ;
	/// <summary>
	/// Resting position, restored when a drop is invalid or off the board and updated after each
	/// valid drop.
	/// </summary>
	private float originalx;
	private float originaly;
	private float originalz;
	private UnityEngine.Vector3 screenSpace;
	private UnityEngine.Quaternion originalrotation;
	/// <summary>
	/// Gap between the piece and the cursor's world point at pick-up. It is added back while
	/// dragging so the piece does not jump to the finger.
	/// </summary>
	private UnityEngine.Vector3 offset;
	private UnityEngine.AudioClip select;
	private UnityEngine.AudioClip match;
	private UnityEngine.Transform myTransform;
	private UnityEngine.GameObject board;
	private ChessManager boardManager;
	private float newz;
	private UnityEngine.Vector3 curScreenSpace;
	private UnityEngine.Vector3 curPosition;
	private string possibleDest;
	/// <summary>
	/// Square last highlighted during a drag, cleared before the next one is chosen.
	/// </summary>
	private SquareControl tmpComtrol;
	private string[] captureData;
	private bool moveMade;
	/// <summary>
	/// True while the piece glides to myDest; it blocks new castle and move records for this piece
	/// until it lands.
	/// </summary>
	private bool imMoving;
	private bool imRook;
	private int movStage;
	private UnityEngine.Vector3 myDir;
	private UnityEngine.Vector3 myDest;
	private bool imPicked;
	private CameraControl camCon;
	private GameMonitor monitor;
	private float startTime;
	/// <summary>
	/// True when this piece has no touch in progress. It is set false on a grab and true again on
	/// release or when all touches end.
	/// </summary>
	private bool clickup;
	private bool isDragDrop;
	private UnityEngine.Ray cursorRay;
	private UnityEngine.RaycastHit hit;
	private UnityEngine.Vector3 deltaVect;
	/// <summary>
	/// ChessManager names the piece after the engine's piece, such as wKnight; its square follows
	/// from where it stands.
	/// </summary>
	public virtual void  Start () {
	myTransform = transform;
	board = UnityEngine.GameObject.Find("ChessBoard");
	boardManager = (ChessManager) board.GetComponent(typeof(ChessManager));
	camCon = (CameraControl) UnityEngine.Camera.main.GetComponent(typeof(CameraControl));
	// Example: a piece named wKnight gets pieceColor white and pieceType knight; any first letter
	// other than w gives black.
	pieceColor = (name[0] == 'w') ? "white" : "black";
	pieceType = name.Substring(1).ToLower();
	imRook = pieceType.Equals("rook");
	isDragDrop = GUISettingss.dragnDrop;
	// With constOffset 5.6 this is 8 / 11.2, about 0.714.
	constLenght = 8 / (2 * constOffset);
	boardPos = ConvertToBoardBlock(ConvertCoordinates(myTransform.position.x,constOffset),ConvertCoordinates(myTransform.position.z,constOffset));
	originalx = myTransform.position.x;
	originaly = myTransform.position.y;
	originalz = myTransform.position.z;
	clickup = true;
	}
	public virtual void  Update () {
  // Touch is read only in drag-and-drop mode; the engine records below are polled in both modes.
  if (isDragDrop)
  {
     if (UnityEngine.Input.touchCount>0)
	 {
        cursorRay = UnityEngine.Camera.main.ScreenPointToRay (UnityEngine.Input.GetTouch(0).position);
        if (UnityEngine.Input.touchCount==1)
		{
            // A grab needs the first touch to begin on this piece's collider within 100 units,
            // with no touch already in progress here and no piece grabbed.
            if (UnityEngine.Input.GetTouch(0).phase==UnityEngine.TouchPhase.Began)
				if (UnityEngine.Physics.Raycast(this.cursorRay, out this.hit, 100) && clickup &&
			 	System.Object.ReferenceEquals(this.hit.transform , myTransform) && !grabbed)
			     {
				    clickup= false;
                  PieceControl.grabbed= true;
					    InMouseDown();
                 }
        }
        if (UnityEngine.Input.GetTouch(0).phase==UnityEngine.TouchPhase.Moved && !clickup)
        {
                InMouseDrag();
        }
        if (UnityEngine.Input.GetTouch(0).phase==UnityEngine.TouchPhase.Ended && !clickup)
        {
                clickup= true;
                PieceControl.grabbed = false;
                InMouseUp();
        }
	 }
     // If the touch vanishes without an Ended phase, both flags are reset once no touches remain,
     // so pieces can be grabbed again.
     if((!clickup) || PieceControl.grabbed)
         if (UnityEngine.Input.touchCount==0)
         {
            clickup= true;
            PieceControl.grabbed = false;
         }
  }
  
  // The record has the form colour-type-square; the matching piece destroys itself and clears it.
  if (!GUISettingss.chessEngine.captureData.Equals(String.Empty))
  {
  	captureData= GUISettingss.chessEngine.captureData.Split('-');
  	if (captureData[0].Equals(pieceColor) && captureData[1].Equals(pieceType) && captureData[2].Equals(boardPos))
  	{
  		GUISettingss.chessEngine.captureData = String.Empty;
  		UnityEngine.Object.Destroy(this.gameObject);
  	}
  }
  // History records add a fourth field, the destination; the piece jumps there with no glide.
  if (!GUISettingss.chessEngine.historyMove.Equals(String.Empty))
  {
  	captureData= GUISettingss.chessEngine.historyMove.Split('-');
  	if (captureData[0].Equals(pieceColor) && captureData[1].Equals(pieceType) && captureData[2].Equals(boardPos))
  	{
  		boardPos=captureData[3];
  		myTransform.position = board.transform.Find(this.boardPos).position;
  		GUISettingss.chessEngine.historyMove= String.Empty;
  	}
  }
  if (!GUISettingss.chessEngine.historyCastleMove.Equals(String.Empty))
  {
  	captureData= GUISettingss.chessEngine.historyCastleMove.Split('-');
  	if (captureData[0].Equals(pieceColor) && captureData[1].Equals(pieceType) && captureData[2].Equals(boardPos))
  	{
  		boardPos=captureData[3];
  		myTransform.position = board.transform.Find(this.boardPos).position;
  		GUISettingss.chessEngine.historyCastleMove= String.Empty;
  	}
  }
  
  // Checked before the ordinary move. Only a rook standing on castleFrom takes this branch: it is
  // raised 1.5 units and starts the same glide, to castleTo, without touching turnComplete.
  if (!imMoving && imRook && GUISettingss.chessEngine.castleFrom.Equals(boardPos))
  {
  	imMoving = true;
  	boardPos = GUISettingss.chessEngine.castleTo;
   	myDest = board.transform.Find(this.boardPos).position;
   	myDir = (myDest - myTransform.position).normalized;
   	movStage = 0;
        UnityEngine.Vector3 raisedPos = myTransform.position;
        raisedPos.y += 1.5f;
        myTransform.position = raisedPos;
  	camCon.PlayGrab();
  	GUISettingss.chessEngine.castleFrom = String.Empty;
  	GUISettingss.chessEngine.castleTo = String.Empty;
   	startTime = UnityEngine.Time.time;
  }
  else if (!imMoving && GUISettingss.chessEngine.moveFrom.Equals(boardPos))
  {
  	imMoving = true;
  	ChessManager.turnComplete = false;
  	boardPos = GUISettingss.chessEngine.moveTo;
   	myDest = board.transform.Find(this.boardPos).position;
   	myDir = (myDest - myTransform.position).normalized;
   	movStage = 0;
        UnityEngine.Vector3 raisedPos = myTransform.position;
        raisedPos.y += 1.5f;
        myTransform.position = raisedPos;
  	camCon.PlayGrab();
  	
  	// In click mode this branch also does what InMouseUp does in drag mode: it sets the online
  	// message, detects promotion and sets the turn-change flag.
  	if (!GUISettingss.dragnDrop)
  	{
	  	if (GUISettingss.chessEngine.isToSend)
	  	boardManager.onlineMessage = GUISettingss.chessEngine.moveFrom + "-" + GUISettingss.chessEngine.moveTo;
  		// A white pawn reaching a square whose second character is 8, or a black pawn reaching 1,
  		// promotes here only while iPromote is empty. When iPromote is set, the engine's promotion
  		// is applied on the next frame of the glide below instead.
  		ChessManager.isPromotion = (((pieceColor.Equals("white")) && (pieceType.Equals("pawn")) && (boardPos[1]==('8'))) || ((pieceColor.Equals("black")) && (pieceType.Equals("pawn")) && (boardPos[1]==('1')))) && GUISettingss.chessEngine.iPromote.Equals(String.Empty);
  		if (ChessManager.isPromotion)
  			{
  				boardManager.promotedPiece = this.gameObject;
  				boardManager.promotedSq = boardPos;
  			}
  	    CameraControl.isChangeTurn = GUISettingss.selectionMode == 1;
  	}
  	GUISettingss.chessEngine.moveFrom = String.Empty;
  	GUISettingss.chessEngine.moveTo = String.Empty;
  	startTime = UnityEngine.Time.time;
  }
  else if (imMoving)
  {
  	// The Lerp factor grows by 0.3 per second of elapsed time, reaching 1 after about 3.3 seconds,
  	// so the piece eases toward a point 1.5 above myDest. Once it is within 0.6 units, it snaps
  	// down to myDest and plays the drop sound.
  	myTransform.position = UnityEngine.Vector3.Lerp (myTransform.position, this.myDest + UnityEngine.Vector3.up * 1.5f, (UnityEngine.Time.time - startTime) *0.3f);
  	deltaVect = this.myDest + UnityEngine.Vector3.up * 1.5f - myTransform.position;
  	if (!(deltaVect.magnitude>0.6f))
  	{
    	imMoving = false;
    	myTransform.position = myDest;
    	camCon.PlayDrop();
  	}
  	// An engine promotion is handed to the manager with this piece and square, then cleared so it
  	// runs once.
  	if (!GUISettingss.chessEngine.iPromote.Equals(String.Empty))
  	{	
  		boardManager.promotedPiece = this.gameObject;
		boardManager.promotedSq = boardPos;			
  		boardManager.PromoteComputerPawn(GUISettingss.chessEngine.iPromote);
  		GUISettingss.chessEngine.iPromote = String.Empty;
	}
	ChessManager.turnComplete = true;
  }
}

public virtual void  InMouseDown (){
	// Only the side to move may grab, and only when it is this device's turn and the engine
	// reports IsFinished.
	if (GUISettingss.isMyTurn && GUISettingss.chessEngine.IsFinished && GUISettingss.chessEngine.GameTurn.Equals(pieceColor))
  {
    screenSpace = UnityEngine.Camera.main.WorldToScreenPoint(myTransform.position);
    originalrotation = myTransform.rotation;
        UnityEngine.Vector3 raisedPos = myTransform.position;
        // Lifted 2 units while held; InMouseDrag changes only x and z, so the piece stays lifted
        // until it is dropped.
        raisedPos.y += 2f;
        myTransform.position = raisedPos;
  	camCon.PlayGrab();
    
   // Shifts the depth by the finger's vertical distance from the piece, scaled by cot of the
   // camera tilt in degrees; a tilt of 0 divides by zero.
   newz = screenSpace.z + ((UnityEngine.Input.mousePosition.y)-((screenSpace.y)))*0.03f*UnityEngine.Mathf.Cos(CameraControl.y*UnityEngine.Mathf.Deg2Rad)/UnityEngine.Mathf.Sin(CameraControl.y*UnityEngine.Mathf.Deg2Rad);
    offset = myTransform.position - UnityEngine.Camera.main.ScreenToWorldPoint(new UnityEngine.Vector3(UnityEngine.Input.mousePosition.x,UnityEngine.Input.mousePosition.y,
    	newz));
    imPicked = true;
    ChessManager.turnComplete = false;
  }
}

public virtual void  InMouseDrag (){
    if (GUISettingss.chessEngine.IsFinished && imPicked)
  {
  newz = screenSpace.z + ((UnityEngine.Input.mousePosition.y)-((screenSpace.y)))*0.03f*UnityEngine.Mathf.Cos(CameraControl.y*UnityEngine.Mathf.Deg2Rad)/UnityEngine.Mathf.Sin(CameraControl.y*UnityEngine.Mathf.Deg2Rad);
	curScreenSpace = new UnityEngine.Vector3(UnityEngine.Input.mousePosition.x,UnityEngine.Input.mousePosition.y, newz);
	curPosition = UnityEngine.Camera.main.ScreenToWorldPoint(curScreenSpace)+offset;
        UnityEngine.Vector3 draggedPos = myTransform.position;
        draggedPos.x = curPosition.x;
        draggedPos.z = curPosition.z;
        myTransform.position = draggedPos;
  	// Clearing the previous square first keeps at most one square highlighted.
  	if (tmpComtrol != null) tmpComtrol.SetSelected(false);
  	  
	// Outside plus or minus constOffset there is no square, so nothing is highlighted.
	if (UnityEngine.Mathf.Abs(myTransform.position.x)>constOffset || UnityEngine.Mathf.Abs(myTransform.position.z)>constOffset)
	{
		tmpComtrol = null;
	}
	else
	{
	  	possibleDest = ConvertToBoardBlock(ConvertCoordinates(myTransform.position.x,constOffset),ConvertCoordinates(myTransform.position.z,constOffset));
	  	tmpComtrol = (SquareControl)board.transform.Find(possibleDest).GetComponent(typeof(SquareControl));
		// IsPlayValid takes type-colour-from-to, an order different from the colour-type records
		// Update reads.
		if (GUISettingss.chessEngine.IsPlayValid(pieceType+"-"+pieceColor+"-"+boardPos+"-"+possibleDest))  
			tmpComtrol.SetSelected(true);
	}
  }
}

public virtual void  InMouseUp (){
    if (GUISettingss.chessEngine.IsFinished && imPicked)
  {	
	myTransform.rotation = originalrotation;
	// Off the board, the piece returns to its saved resting position.
	if (UnityEngine.Mathf.Abs(myTransform.position.x)>constOffset || UnityEngine.Mathf.Abs(myTransform.position.z)>constOffset)
	{
		myTransform.position = new UnityEngine.Vector3(originalx,originaly,originalz);
	}	
	else
	{
		possibleDest = ConvertToBoardBlock(ConvertCoordinates(myTransform.position.x,constOffset),ConvertCoordinates(myTransform.position.z,constOffset));
		if (GUISettingss.chessEngine.IsPlayValid(pieceType+"-"+pieceColor+"-"+boardPos+"-"+possibleDest))
		{
		    UnityEngine.Transform curParent= board.transform.Find(possibleDest);
		    
	        myTransform.position = curParent.position;
	        ((SquareControl)curParent.GetComponent(typeof(SquareControl))).SetSelected(false);
			// The move is sent as old square and new square joined by a hyphen, before boardPos
			// changes, so the engine sees the old square as the source.
			boardManager.onlineMessage=boardPos+"-"+possibleDest;
			GUISettingss.chessEngine.UpdateMove(boardPos+"-"+possibleDest);
			boardPos = possibleDest;
			originalx=myTransform.position.x;
			originaly=myTransform.position.y;
			originalz=myTransform.position.z;
	        // Against the computer, the turn-change flag is never raised here.
	        CameraControl.isChangeTurn = !GUISettingss.chessEngine.isAgainstComputer && GUISettingss.selectionMode == 1;
	        ChessManager.isPromotion = ((pieceColor.Equals("white")) && (pieceType.Equals("pawn")) && (boardPos[1]==('8'))) || ((pieceColor.Equals("black")) && (pieceType.Equals("pawn")) && (boardPos[1]==('1')));
	        if (ChessManager.isPromotion)
  			{
  				boardManager.promotedPiece = this.gameObject;
  				boardManager.promotedSq = boardPos;
  			}
			if (GUISettingss.selectionMode == 2 && GUISettingss.isMyTurn ) GUISettingss.isMyTurn = false;
		}
		else
			myTransform.position = new UnityEngine.Vector3(originalx,originaly,originalz);
	}
	// Reached on every release while picked, valid or not: the hold ends and the drop sound plays.
	imPicked = false;
	ChessManager.turnComplete = true;
    camCon.PlayDrop();    
}

}

/// <summary>
/// Maps a world coordinate to a 1-based file or rank by shifting by the half-width, scaling to
/// squares and rounding up. For example, x = 1.0 gives (1.0 + 5.6) × 0.714 ≈ 4.71, ceiling 5; x =
/// -5.0 gives 0.43, ceiling 1; x = 5.5 gives 7.93, ceiling 8.
/// </summary>
public virtual int ConvertCoordinates (float oldCoord, float conversion){
	 return (int)UnityEngine.Mathf.Ceil((oldCoord + conversion) * constLenght);
}
/// <summary>
/// xCoord is 1-based, so column 1 reads lettersCood[0]. With the examples above, (5, 1) gives
/// lettersCood[4] followed by 1.
/// </summary>
public virtual string ConvertToBoardBlock (int xCoord, int zCoord){
	return  ChessManager.lettersCood[xCoord-1] + (zCoord).ToString();
}
}
