/*
 * Highlights one board square in drag-and-drop play. SetSelected marks a square the dragged piece
 * may enter, and SetCheck marks the square the engine names in checkedSquare; each shows its
 * texture, enlarges the square and spins it.
 */
using System;
[System.Serializable]
public class SquareControl : UnityEngine.MonoBehaviour
{
	public UnityEngine.Texture2D neutralTexture;
	public UnityEngine.Texture2D selectedTexture;
	public UnityEngine.Texture2D checkTexture;
	private UnityEngine.Transform myTransform;
	private UnityEngine.Renderer myRenderer;
	private bool isSelected;
	private bool isCheck;
	private string myName;
	private float markscale;
public virtual void  Start (){
	myTransform = transform;
	myRenderer = renderer;
	myName = this.gameObject.name;
	// The highlight scale is 2 when the screen's pixel count equals 786432, and 3 otherwise.
	if(UnityEngine.Screen.height * UnityEngine.Screen.width==786432)
		markscale =2;
	else
		markscale =3;
	myRenderer.enabled = false;
}

public virtual void  Update (){
	// Spins at 200 degrees per second while highlighted; otherwise the rotation is reset every
	// frame.
	if (isSelected || isCheck)
		myTransform.Rotate(UnityEngine.Vector3.up * UnityEngine.Time.deltaTime * 200);
	else
		myTransform.rotation = UnityEngine.Quaternion.identity;
	if (!isCheck && GUISettingss.chessEngine.checkedSquare.Equals(myName))
		SetCheck (true);
	else
		if(isCheck && !GUISettingss.chessEngine.checkedSquare.Equals(myName))
			SetCheck (false);
}

public virtual void  SetSelected (bool selected){
	// Selection and check exclude each other: while one is on, the other setter does nothing, and
	// a repeated value changes nothing.
	if (!isCheck && isSelected != selected)
	{
	    isSelected = selected;
	    myRenderer.material.mainTexture = (!isSelected) ? neutralTexture : selectedTexture;
	    UnityEngine.Vector3 scale = myTransform.localScale;
	    scale.x = (!isSelected) ? 1 : markscale;
	    scale.z = (!isSelected) ? 1 : markscale;
	    myTransform.localScale = scale;
	    myRenderer.enabled = isSelected;
	}
}

public virtual void  SetCheck (bool check){
	if (!isSelected && isCheck != check)
	{
	    isCheck = check;
	    myRenderer.material.mainTexture = (!isCheck) ? neutralTexture : checkTexture;
	    UnityEngine.Vector3 scale = myTransform.localScale;
	    scale.x = (!isCheck) ? 1 : markscale;
	    scale.z = (!isCheck) ? 1 : markscale;
	    myTransform.localScale = scale;
	    myRenderer.enabled = isCheck;
	}
}
}
