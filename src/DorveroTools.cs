/*
 * Static helpers for directions and angles on the XZ plane, NGUI screen sizing, raycast ground
 * checks, hex color conversion and coroutines that wait on real time. The NGUI size getters read
 * the first UIRoot's active height, and halfScreen keeps its first nonzero result. The timing
 * methods only run when started with StartCoroutine.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Globalization;

static public class DorveroTools{
	
	//local position offset relative to rotation, mostly useful for camera
	static public Vector3 SphericalOffset(Vector3 v){
		// v.z is an angle in degrees and v.x a distance; angle 0 and distance 5 give (0, v.y, -5).
		return new Vector3(Mathf.Sin( v.z* Mathf.Deg2Rad) * -v.x, v.y, Mathf.Cos( v.z* Mathf.Deg2Rad) * -v.x);
	}
	
	//reflect direction of a transform against a reflection normal and clear height
	static public Vector3 ReflectDirection(Transform t, Vector3 reflectionNormal){
		Vector3 inDir = Vector3.Reflect(t.forward, reflectionNormal);
		// Zeroing y keeps the result on the ground plane, but it is not renormalized, so it
		// shortens when the reflection tilts.
		inDir.y = 0;
		return inDir;
	}

	static public Vector3 GenerateRandomDirectionXZ(){
		float x = UnityEngine.Random.Range(-1.0f, 1.0f);
		// z makes |x| + |z| equal 1, so x = 0.5 gives z = ±0.5 and a length near 0.71, not a unit
		// vector.
		float z = 1 - Mathf.Abs(x);
		if (UnityEngine.Random.Range(0, 2) == 0) z *= -1;
		return new Vector3(x,0,z);
	}
	
	static public Vector3 RandomXZPointInsideCircle(float radius){
		Vector3 v = UnityEngine.Random.insideUnitCircle;
		return new Vector3(v.x*radius,0,v.y*radius);
	}
	
	//angle between two vector2
	static public float GetAngle(Vector2 v1, Vector2 v2){
		// Atan2 takes x first, so 0 points along +y and angles grow toward +x; straight to -x
		// gives -90, shifted to 270.
		float value = (Mathf.Atan2(v2.x - v1.x, v2.y - v1.y) / Mathf.PI) * 180.0f;
		if (value < 0){
			value += 360.0f;
		}
		return value;
	}
	
	static public float GetAngleXZ(Vector3 v1, Vector3 v2){
		float value = (Mathf.Atan2(v2.x - v1.x, v2.z - v1.z) / Mathf.PI) * 180.0f;
		if (value < 0){
			value += 360.0f;
		}
		return value;
	}
	
	static public Vector3 XZAngleToDirection(float angle){
		// Inverts GetAngleXZ: 90 gives (1, 0, 0).
		Vector3 result = new Vector3(Mathf.Sin(angle*Mathf.Deg2Rad), 0, Mathf.Cos(angle*Mathf.Deg2Rad));
		return result;
	}
	
	static public void ChangeGameObjectLayer(GameObject go, string layerName){
		if ( go != null ){
			go.layer = LayerMask.NameToLayer(layerName);
			foreach(Transform child in go.transform ){
				ChangeGameObjectLayer(child.gameObject, layerName);
			}
		}
	}
	
	static public Vector2 NGUIScreenSizeAdjustment{
		get{ return new Vector2(NGUIScreenSize.x / Screen.width, NGUIScreenSize.y / Screen.height); }
	}
	
	static public Vector2 NGUIScreenSize{
		get{
			Vector2 r = Vector2.zero;
			r.y = UIRoot.list[0].activeHeight;
			// Width follows the screen aspect, so 1920x1080 with active height 720 gives 1280.
			r.x = (((float)Screen.width) / Screen.height) * UIRoot.list[0].activeHeight;
			return r;
		}
	}

	
	static Vector2 _halfScreen = Vector2.zero;
	static public Vector2 halfScreen{
		get{ 
			// Zero marks the unset cache, so later screen changes are not picked up.
			if (_halfScreen == Vector2.zero ) _halfScreen = (NGUIScreenSize*0.5f);
			return _halfScreen;
		} 
	}
	
	static public bool SafePosition(Vector3 position, Bounds bounds){
		RaycastHit hit;
		int count = 0;
		
		// Bounds center is relative to the object origin
		Vector3[] checkPositions = {new Vector3(-bounds.extents.x, 100, -bounds.extents.z),
									new Vector3(bounds.extents.x, 100, -bounds.extents.z),
									new Vector3(bounds.extents.x, 100, bounds.extents.z),
									new Vector3(-bounds.extents.x, 100, bounds.extents.z)};
		
		
		// A corner counts as unsafe if its downward ray from 100 units up hits a Hazard-tagged
		// collider or nothing.
		for (int i = 0; i < 4; i++){
			if (Physics.Raycast(position + checkPositions[i], -Vector3.up, out hit) ){
				if (hit.collider.CompareTag("Hazard")){
					count++;
				}
			}else{
				count++;
			}
		}
		
		return (count == 0);
	}
	
	//Methods for converting colors to hex and hex to colors
	static public string ColorToHex(Color32 color){
		// Alpha is dropped: red 255, green 0, blue 16 gives FF0010.
		string hex = color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2");
		return hex;
	}
	
	static public Color HexToColor(string hex){
		// Needs at least six hex digits and no leading sign; alpha is always 255.
		byte r = byte.Parse(hex.Substring(0,2), NumberStyles.HexNumber);
		byte g = byte.Parse(hex.Substring(2,2), NumberStyles.HexNumber);
		byte b = byte.Parse(hex.Substring(4,2), NumberStyles.HexNumber);
		return new Color32(r,g,b, 255);
	}

	static public IEnumerator WaitForRealSeconds(float time){
 
        float start = Time.realtimeSinceStartup;
     
        // Uses the unscaled clock so the wait still ends while timeScale is 0.
        while (Time.realtimeSinceStartup < start + time){
            yield return null;
        }
     
	}
	
	static public IEnumerator PauseForSeconds(float seconds){
		Time.timeScale = 0f;
       	float pauseEndTime = Time.realtimeSinceStartup + seconds;
        while ( Time.realtimeSinceStartup < pauseEndTime){
            yield return 0;
        }
       	// Restores timeScale to 1, not to its value before the pause.
       	Time.timeScale = 1f;
	}
}
