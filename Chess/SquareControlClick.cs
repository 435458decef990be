/*
 * Handles tap-to-move play on one board square. A first tap on a square the engine accepts as a
 * source selects it and stores its name in the manager's selectedSquare; a later tap on a valid
 * destination sends the move with PutMove. The check highlight follows the engine's checkedSquare
 * each frame, and highlights only swap texture and visibility, with no scaling.
 */
using System;
[System.Serializable]
public class SquareControlClick : UnityEngine.MonoBehaviour
{
	public UnityEngine.Texture2D neutralTexture;
	public UnityEngine.Texture2D selectedTexture;
	public UnityEngine.Texture2D checkTexture;
	private UnityEngine.Transform myTransform;
	private UnityEngine.Renderer myRenderer;
	private bool isSelected;
	private bool isCheck;
	private string myName;
	private ChessManager manager;
	private bool clickup;
public virtual void  Start (){
	manager = (ChessManager)UnityEngine.GameObject.Find("ChessBoard").GetComponent(typeof(ChessManager));
	myTransform = transform;
	myRenderer = renderer;
	myName = this.gameObject.name;
	clickup =true;
	myRenderer.enabled = false;
}

public virtual void  Update (){
	if (isSelected || isCheck)
		myTransform.Rotate(UnityEngine.Vector3.up * UnityEngine.Time.deltaTime * 200);
	else
		myTransform.rotation = UnityEngine.Quaternion.identity;
	if (!isCheck && GUISettingss.chessEngine.checkedSquare.Equals(myName))
		SetCheck (true);
	else
		if(isCheck && !GUISettingss.chessEngine.checkedSquare.Equals(myName))
			SetCheck (false);
	// When selectedSquare is cleared, such as after a move, the square that was selected drops its
	// highlight here.
	if (System.String.IsNullOrEmpty(manager.selectedSquare) && isSelected)
		SetSelected(false);
	
  // The raycast must hit this square's own collider; clickup keeps a held touch from firing again
  // until it ends.
  if (UnityEngine.Input.touchCount==1)
  {
        UnityEngine.Ray cursorRay = UnityEngine.Camera.main.ScreenPointToRay (UnityEngine.Input.GetTouch(0).position);
        UnityEngine.RaycastHit hit;
        if(UnityEngine.Input.GetTouch(0).phase==UnityEngine.TouchPhase.Began)
		if (UnityEngine.Physics.Raycast(cursorRay, out hit, 100) && clickup && ReferenceEquals (hit.transform, this.transform))
            {
            	clickup= false;
                InMouseDown();
            }
            
            if(UnityEngine.Input.GetTouch(0).phase==UnityEngine.TouchPhase.Ended && !clickup)
            {
                clickup= true;           
            }
            
        }
        
       // Resets clickup if touches disappear without an Ended phase.
       if(!clickup)
       if(UnityEngine.Input.touchCount==0)
       {
       	clickup=true;
       }
}

public virtual void  InMouseDown (){
	// Taps are ignored unless it is this device's turn.
	if (!GUISettingss.isMyTurn) return;
	if (!System.String.IsNullOrEmpty(manager.selectedSquare))
	{
		// With a source already selected, a valid destination completes the move, another valid
		// source takes over the selection, and any other tap is ignored.
		if (GUISettingss.chessEngine.IsDestinationValid(manager.selectedSquare,myName))	
		{
			GUISettingss.chessEngine.PutMove(manager.selectedSquare,myName,null,false);
			manager.selectedSquare = null;
			if(GUISettingss.selectionMode == 2 && GUISettingss.isMyTurn ) GUISettingss.isMyTurn = false;
		}
		else
		if (GUISettingss.chessEngine.IsSquareValid(myName))
		{
			
			((SquareControlClick)myTransform.parent.Find(manager.selectedSquare).GetComponent(typeof(SquareControlClick))).SetSelected(false);
			// The old square was unhighlighted just above, so only one square stays selected.
			SetSelected(true);
			manager.selectedSquare = myName;
		}
	}
	else
		if (GUISettingss.chessEngine.IsSquareValid(myName))
		{
			SetSelected(true);
			manager.selectedSquare = myName;
		}
}

public virtual void  SetSelected (bool selected){
	if (!isCheck && isSelected != selected)
	{
	    isSelected = selected;
	    myRenderer.material.mainTexture = (!isSelected) ? neutralTexture : selectedTexture;
	    myRenderer.enabled = isSelected;
	}
}

public virtual void  SetCheck (bool check){
	if (!isSelected && isCheck != check)
	{
	    isCheck = check;
	    myRenderer.material.mainTexture = (!isCheck) ? neutralTexture : checkTexture;
	    myRenderer.enabled = isCheck;
	}
}
}
