/*
 * Places an NGUI arrow sprite on the edge of a padded screen rectangle, in the direction of a
 * screen point measured from the screen centre, and rotates it to point that way. It only moves
 * while activated. Activate shows it at half alpha and takes the latest target point; Deactivate
 * hides it by setting alpha to zero. The target has to be re-supplied each frame to follow a
 * moving object.
 */
using UnityEngine;

[RequireComponent(typeof(UISprite))]
public class OffScreenIndicator : MonoBehaviour {
	
	private Vector3 screenAdjustment;
	
	private float slope;
	private Vector3 rawPosition;
	private Vector3 screenPosition;

	private float minX, maxX, minY, maxY;
	private float posX, posy;
	private float padding;
	private bool activated;

	void Awake()
	{
		padding = 0;
        minX = -Screen.width / 2 + padding;
        maxX = Screen.width / 2 - padding;
        minY = -Screen.height / 2 + padding;
        maxY = Screen.height / 2 - padding;
		
		// These halfScreen-based bounds, inset by 30 units, are the ones Update uses.
		padding = 30.0f;
		minX =   -DorveroTools.halfScreen.x + padding;
        maxX =  DorveroTools.halfScreen.x  - padding;
        minY = -DorveroTools.halfScreen.y  + padding;
        maxY = DorveroTools.halfScreen.y  - padding;

		activated = false;
	}

	void Start () {
		screenPosition = Vector3.zero;
	}

	void Update () {
		
		if(activated){
			slope = screenPosition.y / screenPosition.x;

	        float posY;
	        float posX;
	        // Puts the point on the bottom or top edge along the line through the centre, then
	        // moves it to a side edge if x runs past the bounds. Half screen (480, 320), point
	        // (400, 100): slope 0.25, top edge gives x = 290/0.25 = 1160 > 450, so the result is
	        // (450, 112.5).
	        if (screenPosition.y < 0)
	        {
	            posY = minY;
				posX = minY / slope;
	        }
	        else
	        {
	            posY = maxY;
				posX = maxY / slope;
	        }
	        if (posX < minX)
	        {
	            posY = slope * minX;
	            posX = minX;
	        }
	        else if (posX > maxX)
	        {
	            posY = slope * maxX;
	            posX = maxX;
	        }
			
	       	transform.localPosition = new Vector3(posX, posY, 0);
			SetRotation();
		}
	}

	public void Activate(Vector3 newRawPosition){
		activated = true;
		
		GetComponent<UISprite>().alpha = 0.5f;

		SetRawPosition(newRawPosition);
	}
	
	public void Deactivate(){
		activated = false;
		
		GetComponent<UISprite>().alpha = 0.0f;
	}
	
	void SetRawPosition(Vector3 newRawPosition){
		rawPosition = newRawPosition;
		// For a point behind the camera (negative z), the whole vector is negated so the arrow
		// points to the mirrored side.
		if (rawPosition.z < 0) rawPosition *= -1f;
		// Placement works from the screen centre, as SetRotation does.
        screenPosition = rawPosition - new Vector3(DorveroTools.halfScreen.x, DorveroTools.halfScreen.y, 0f);
		
	}
	
	void SetRotation(){
		// The angle is measured from halfScreen, the centre that placement works from too.
		float dy = rawPosition.y - DorveroTools.halfScreen.y;
		float dx = rawPosition.x - DorveroTools.halfScreen.x;

		float angle = Mathf.Atan2(dy, dx);
		angle *= Mathf.Rad2Deg;

		Vector3 rotation = new Vector3(0, 0, angle);
		transform.eulerAngles = rotation;
	}
}
