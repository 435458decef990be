/*
 * Shows a fixed block of chess and app instructions on screen and lets the player scroll it by
 * dragging a finger. Update adds up vertical touch movement into a private offset clamped to
 * 0–1400. OnGUI then draws the text inside a clipped, margined area, shifted up by that offset.
 * Drawing is done in a virtual coordinate space whose width is GUISettingss.widthLimit, scaled to
 * the real screen width.
 */
using UnityEngine;

[System.Serializable]
public class GUIInstructions : MonoBehaviour{
	public Vector2 scrollViewVector;		
	public GUIStyle CustomTextBox;
	public string instructions;	
	public GUISkin skinrest;
	
	/// <summary>
	/// Vertical scroll offset in GUI units; 0 shows the top of the text, and larger values move the
	/// text upward.
	/// </summary>
	private float textscroll;	
	public GUIInstructions() {
		this.scrollViewVector = Vector2.zero;
	}

	/// <summary>
	/// Resets the scroll so the text starts from the top each time the component starts.
	/// </summary>
	public virtual void  Start () {
		textscroll = 0;
	}
	
	/// <summary>
	/// Every touch in the Moved phase adds to the offset, so two fingers dragging together scroll
	/// about twice as fast.
	/// </summary>
	public virtual void  Update () {
		int  i=0;
		Touch  touch;
		Touch[]  touches=Input.touches;
		while(i<touches.Length) {
			touch = touches[i];
			if(touch.phase==TouchPhase.Moved) {
				// deltaPosition is in screen pixels with y growing upward, so dragging up raises
				// the offset and moves the text up. It is not divided by the GUI scale, so on a
				// wider screen the same drag scrolls further in GUI units.
				textscroll+=touch.deltaPosition.y;
				// The clamp runs after each touch's change, so the offset stays within 0–1400
				// between touches as well.
				if(textscroll>1400f) {
					textscroll=1400f;
				}
				if(textscroll<0) {
					textscroll=0;
				}
			}
			i+=1;
		}
	}
	
	public virtual void  OnGUI () {
		
		// Scales x and y by the same factor, Screen.width / widthLimit, so layout is written for a
		// screen exactly widthLimit units wide with its aspect ratio kept. The rotation of 0
		// degrees changes nothing.
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.AngleAxis(0, new Vector3(0, 1, 0)), new Vector3((float)Screen.width/GUISettingss.widthLimit*1, (float)Screen.width/GUISettingss.widthLimit*1, 1.0f));
		int  width = GUISettingss.widthLimit;
		// Virtual height that keeps the screen's aspect ratio, computed in integers with the
		// multiply before the divide. For example, widthLimit 800 on a 1080×1920 screen gives
		// 1536000 / 1080 = 1422 after truncation.
		int  height = (GUISettingss.widthLimit*Screen.height/Screen.width);
		// Assigned on every OnGUI call, so any value set on the public field beforehand is
		// replaced before drawing.
		instructions = "Chess is a two-person board game which simulates a battle between two opposing armies. The board is an 8x8 grid with 64 squares of alternating colors. Each player has a set of sixteen pieces (8 Pawns, 2 Bishops, 2 Knights, 2 Rooks, or Castles, 1 Queen and 1 King). One player will have a set of dark or black pieces and the other a light or white set.\n\nMOVES\nWhite moves first followed by black. The players continue taking turns using only their own pieces until the game ends. A turn consists of a single act of either moving or capturing. When a piece is moved, it is relocated in the center of a different square. A player can only capture an opponent's piece, not their own. When a chess piece is captured, it is removed from the board and replaced by the attacking piece. Multiple captures are not allowed during the same move. Captures are also optional. The exception is when the king is in jeopardy and the only way to save him is to capture a threatening piece.\n\nTo move a piece when it is your turn, tap to select a piece and tap again over the target position. Alternatively, there is a drag-and-drop option in which the piece is moved by sliding it over the board. With drag-and-drop the piece will be elevated and it will float following your finger. When the piece is over a valid position, a mark will be shown on the target square. Just release your finger to place the piece on the target position.\n\nBOARD\nThe playing board is traditionally oriented so that each player has a white square on the corner to his or her right. The pieces are arranged on the board automatically. Note that the queen always is placed on a square of her own color.\n\nSlide to rotate the camera around the board, and pinch to zoom in and out. Double tapping the board will undo the previous move during Practice and Match modes.\n\nPIECES\nThe Pawn can only move in the forward direction one square at a time, with one exception. Each pawn can be advanced by two squares the first time it's moved. When they reach the last row, and can be moved no further, they can be promoted to any type of piece on the board except for a king. Generally they are promoted to a queen since this is the most powerful piece on the board. Hence, a player can have more than one queen. Pawns capture other pieces diagonally in the forward direction. They are the only pieces which do not capture in the same direction in which they move.\n\nThe bishop moves diagonally. Unlike a pawn it can move backwards or forwards. It can also move more than one square at a time as long as it moves in a straight line. In other words, a bishop can move across the entire board. A bishop cannot jump over pieces and can also never move to a different-colored square. Bishops capture by moving in their normal manner to the square occupied by an opponent's piece and replacing it.\n\nThe knight is moved in a rather unique manner, one square diagonally and one square laterally. It can move forwards or backwards and is the only piece which can jump over other pieces. Knights capture by moving in their normal manner to a square occupied by an opponent's piece and replacing it.\n\nThe Rook or Castle is moved forwards or sideways in a lateral manner. It can move backwards and forwards one or more squares at a time. In a given move a castle can only move in one direction along a straight line. To capture a piece, castles are moved in their normal manner to the occupied square where they replace the captured piece.\n\nThe queen can move diagonally like a bishop or laterally like a castle. Like the bishop and the castle, a queen cannot turn corners in a single move. It captures in the same manner as either a castle or a bishop.\n\nThe king can move backwards or forwards, either laterally or diagonally just like a queen, but it can only do so one square at a time. A king cannot move to a square where it would be in danger of being captured. A king can capture a piece on any square where it can legally move.\n\nSPECIAL MOVES\nCastling occurs when the king is moved two squares toward one of his rooks and then the rook is placed on the opposite side of the king. A king can castle to either side but only if neither the rook nor the king have been moved,  and cannot jump over pieces in the way.\n\nEn Passant capture is the name of the move in which the opponent's pawn can capture the pawn moving two squares just as though it had moved only one. An opponent can choose not to exercise the right to capture a piece by en passant. However, the right must be used immediately following the opportunity or it is lost.\n\nCheck is declared by the player who moves in a manner which threatens an opponent's king with capture. However, the term is only used if  the king has a means of escape. The opponent  must  get the king out of check immediately. This can be done in one of three ways: 1) Move the king. 2) Capture the attacking piece. 3) Move a piece so that it blocks the attack. A king cannot castle if it is in check.\n\nCheckmate: The game is won when an opponent's king is inescapably placed in a position where it would be captured on the next turn.\n\nPLAYING ONLINE\nTo play online select the Online mode and you will see a list of all available players including you. Tab on any of the other players to see his/her status, and if available tap the \"Invite\" button to send your invitation. Alternatively, you can wait to get invited by another player. The online game starts automatically after the invited player accepts the invitation.";
		// Sets the skin for all GUI calls that follow in this pass.
		GUI.skin = skinrest;
		// Leaves an 80-unit margin on every side, which is why 160 is taken off the width and
		// height. The group clips the label, so text scrolled above or below it is hidden.
		GUI.BeginGroup(new Rect(80, 80, (width-160), (height-160)));
		// Group coordinates are relative, so the negative y moves the label's top above the
		// visible area as the offset grows. The 2000-unit height bounds the text that can be laid
		// out. At the maximum offset of 1400, the label spans from −1400 to 600 within the group.
		GUI.Label(new Rect(0, -textscroll, (width-160), 2000), instructions);
		GUI.EndGroup();
	}
}
