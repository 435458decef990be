/*
 * Flies a marker from one named board square toward another, 1.5 units above the board, easing in
 * and destroying itself once within 0.6 units of the target. strFrom and strTo must name children
 * of the ChessBoard object and be set before Start runs.
 */
using UnityEngine;

[System.Serializable]
public class GhostPieceControl : MonoBehaviour {

	
	//local vars
	public string strFrom;
	public string strTo;

    
	float movSpeed = 8;
	
	Transform myTransform;
	
	Transform board;
	
	Vector3 endPoint;
	Vector3 myDir;

    float startTime;
	
	
	// Use this for initialization
	public virtual  void Start () 
	{
		myTransform = transform;
	
		board = GameObject.Find ("ChessBoard").transform;
		
		this.myTransform.position = board.Find(strFrom).position + new Vector3(0, 1.5f,0);
		
		endPoint =  board.Find(strTo).position + new Vector3(0, 1.5f,0);
		
		myDir = (endPoint - myTransform.position).normalized;
			

        startTime = Time.time;

	}

	
	// Update is called once per frame
	public virtual  void Update () 
	{
		myTransform.position = Vector3.Lerp(myTransform.position, endPoint, (Time.time- startTime) * .3f);

        if((endPoint - myTransform.position).magnitude <= .6f)
            Destroy(gameObject);

	}
}
