/*
 * Orbits the camera around target using the static angles x (yaw) and y (pitch) and the radius
 * thedistance, driven by one-finger drag and two-finger pinch in LateUpdate, and plays piece and
 * check sounds. Start picks the grab and drop clips by selection set and turns the camera 180
 * degrees for some game modes and turns. Setting isChangeTurn starts an automatic sweep of the yaw
 * that ends snapped to 0 or 180 and flips turnRight for the next sweep.
 */
using UnityEngine;

[System.Serializable]
	public class CameraControl : MonoBehaviour {

	public Transform target;
	public float distance;
	public float constDegrees;
	public float camSpeed;
	public AudioClip grab;
	public AudioClip drop;
	public AudioClip check;
	public AudioClip checkmate;
	[System.NonSerialized]
 	public static float x;
	[System.NonSerialized]
 	public static float y;
	public float thedistance;
	private float deltaDegrees;
	[System.NonSerialized]
 	public static bool isChangeTurn;
	/// <summary>
	/// True makes the next sweep decrease x and end at 180; false makes it increase x and end at 0.
	/// </summary>
	private bool turnRight;
	private float prevx, prevy;
	private Transform myTransform;
	private ChessRepo repo;
	private float prevd;
	private float prevdistance;

	public void  Start ()
	{
		repo = (ChessRepo)GameObject.Find("ChessBoard").GetComponent(typeof(ChessRepo));
		grab = repo.setAudioClipsGrab[GUISettingss.selectionSet];
		drop = repo.setAudioClipsDrop[GUISettingss.selectionSet];
		myTransform = transform;
		var angles = transform.eulerAngles;
		x = angles.y;
		turnRight = true;
	    if ((GUISettingss.selectionMode == 2 && GUISettingss.player2 == GUIQuabetix.username) ||
	         (GUISettingss.selectionMode == 0 && (GUISettingss.chessEngine.GameTurn.Equals("computerWhite") || GUISettingss.chessEngine.GameTurn.Equals("black"))) ||
	         (GUISettingss.selectionMode == 1 && GUISettingss.chessEngine.GameTurn.Equals("black")))
	    {
	         x = x + 180;
	         turnRight = false;
	    }
		y = angles.x;
		thedistance = 17;
		prevdistance = thedistance;
		isChangeTurn = false;
	}

	
	
	public void PlayGrab() {
		// Skips while any clip is playing, so overlapping grab sounds are dropped rather than cut
		// off.
		if (!audio.isPlaying) {
			audio.clip = grab;
			audio.pitch = Random.Range(0.8f,1.3f);
			audio.volume = GUISettingss.volumeFX;
			audio.Play();
		}
	}

	public void PlayDrop() {
		if (!audio.isPlaying) {
			audio.clip = drop;
			audio.pitch = Random.Range(0.3f,0.6f);
			audio.volume = GUISettingss.volumeFX;
			audio.Play();
		}
	}

	/// <summary>
	/// Unlike grab and drop, this interrupts a playing clip and leaves the volume as it was.
	/// </summary>
	public void PlayCheck() {
		audio.clip = check;
		audio.pitch = 1;
		audio.Play();
	}

	public void PlayCheckMate() {
		audio.clip = checkmate;
		audio.pitch = 1;
		audio.Play();
	}

	public void LateUpdate ()
	{
		
		// Resetting when no finger is down stops the first frame of a new pinch from jumping the
		// zoom.
		if (Input.touchCount == 0)
			prevdistance = 0;
		
		// A non-zero hotControl means a GUI control owns the input, so the camera ignores touches.
		if(GUIUtility.hotControl != 0)
			return;	
		
		if (Input.touchCount == 1)
		{
			if (Input.GetTouch(0).phase == TouchPhase.Moved && !PieceControl.grabbed)
			{
				Vector2 touchDeltaPosition = Input.GetTouch(0).deltaPosition;
				// Each pixel turns by 0.2 degrees, so a 50 pixel drag adds 10 degrees of yaw.
				x += touchDeltaPosition.x * 0.2f;
				y -= touchDeltaPosition.y * 0.2f;
				y = ClampAngle(y, 45, 90);
			}
		}
		
		
		// This if has no braces and governs the next if, so pinching needs exactly two touches and
		// no grabbed piece.
		if ( Input.touchCount == 2 &&  !PieceControl.grabbed)

		// damit nicht zoom passiert bei zug..
		if(Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(1).phase == TouchPhase.Moved)
		{
			// Store both touches.
			 var touchZero = Input.GetTouch(0).position;
			 var touchOne = Input.GetTouch(1).position;
			
			// Find the magnitude of the vector (the distance) between the touches in each frame.
			var touchDeltaMag = (touchZero - touchOne).magnitude;
			
			// Find the difference in the distances between each frame.
			float deltaMagnitudeDiff;
			if(prevdistance == 0)
				deltaMagnitudeDiff = 0;
			else 
			{
				deltaMagnitudeDiff = touchDeltaMag - prevdistance;
				// Spreading the fingers 100 pixels farther apart lowers the distance by 2 units,
				// moving the camera closer.
				thedistance -= deltaMagnitudeDiff * 0.02f;
			}
			prevdistance = touchDeltaMag;
		}

		// The distance is clamped to 10..22 here.
		if (thedistance != prevd || x != prevx || y != prevy)
		{	
			if(thedistance > 22)
				thedistance = 22;
			if(thedistance < 10)
				thedistance = 10;			
			
			Quaternion rotation = Quaternion.Euler(y, x, 0);
			Vector3 position = rotation * new Vector3(0.0f, 0.0f, -thedistance) + target.position;
			transform.rotation = rotation;
			transform.position = position;
		}

		prevx = x;
		prevy = y;
		prevd = thedistance;
		//camera should turn differently for multiplayer on same mobile phone
		if (isChangeTurn)
		{
			if (deltaDegrees < 90)
			{
				if (turnRight)
					x = x - constDegrees * Time.deltaTime * camSpeed;
				else
					x = x + constDegrees * Time.deltaTime * camSpeed;
				// fixed distance to table..
				y = ClampAngle(y, 40, 90);
				// With camSpeed 45, deltaDegrees reaches 90 after two seconds, while x moves
				// constDegrees for each unit of deltaDegrees.
				deltaDegrees = deltaDegrees + Time.deltaTime * camSpeed;
			}
		}
		
		if (deltaDegrees >= 90)
		{
			deltaDegrees = 0;
			x = turnRight == false ? 0 : 180;
			isChangeTurn = false;
			turnRight = !turnRight;
		}
	}
	
	/// <summary>
	/// Wraps the angle by 360 at most once and then clamps it, so 370 becomes 10 and then 45 for a
	/// 45..90 range.
	/// </summary>
	public static float ClampAngle(float angle, float min, float max)
	{
		if (angle < -360)
			 angle += 360;
		if (angle > 360)
			angle -= 360;
		return Mathf.Clamp(angle, min, max);
	}
}
