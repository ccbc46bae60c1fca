/*
 * Abstract camera base that turns mouse or touch input into per-frame zoom, pan and rotate
 * amounts, while subclasses supply position, rotation, movement state and reset. Input mode is
 * mouse and keyboard in the editor or without multitouch, otherwise the mode stored on main's
 * references. For pinch zoom, StartZoom must run when two fingers touch so pinchDistance holds
 * their starting gap; zoomAdd then returns the change since its last read and stores the new gap.
 */
using UnityEngine;

public abstract class CameraBase : MonoBehaviour {

	public float fieldOfView = 45;
	public float clipNear = 10f;

	public Main main;
	[HideInInspector]
	public bool inputEnabled = true;

	public abstract Vector3 GetPosition();
	public abstract Quaternion GetRotation();
	public abstract bool GetMoving();
	public abstract void Reset();

	public float pinchDistance;
	public void StartZoom() {
		if(Input.touchCount < 2) {
			return;
		}
		pinchDistance = Vector2.Distance(Input.touches[0].position, Input.touches[1].position);	
	}

	public Main.InputMode inputMode {
		get {
			if(Application.isEditor) return Main.InputMode.MouseKeyboard;
			if(!Input.multiTouchEnabled) return Main.InputMode.MouseKeyboard;
			return main.references.inputMode;
		}
	}

	public float zoomAdd {
		get {
			switch(inputMode) {
				case Main.InputMode.MouseKeyboard:
				float axis = Input.GetAxis("Mouse ScrollWheel");
				if(axis < 0) {
					return 1;
				} else if(axis > 0) {
					return -1;
				}
				// With no scroll input, vertical mouse movement is the zoom amount, so scroll
				// steps give a fixed +1 or -1 and dragging gives a continuous value.
				return Input.GetAxis("Mouse Y");
			}	
			// touch
			if(Input.touchCount < 2) {
				return 0;
			}
			float newDist = Vector2.Distance(Input.touches[0].position, Input.touches[1].position);
			// Fingers spreading from 200 to 220 pixels give diff -20, the same sign as scrolling
			// up, before the time and screen scaling.
			float diff = pinchDistance - newDist;
			pinchDistance = newDist;
			return diff * Time.deltaTime * 0.7f * screenSizeF;
		}		
	}
	
	private float screenSizeF {
		get {
			if(Application.platform == RuntimePlatform.Android) {
				// Touch deltas are divided by screen height so a swipe over the same share of the
				// screen moves alike; 1000 pixels tall gives 0.3, or 0.5 on Android.
				return 500f / Screen.height;
			}
			return 300f / Screen.height;
		}
	}
	
	public Vector3 panAdd {
		get {
			switch(inputMode) {
				case Main.InputMode.MouseKeyboard:
				return new Vector3(-Input.GetAxis("Mouse X"), -Input.GetAxis("Mouse Y"), 0);
			}
			return -Input.touches[0].deltaPosition * Time.deltaTime * 5f * screenSizeF;
		}		
	}

	public Vector3 zoomPanAdd {
		get {
			switch(inputMode) {
				case Main.InputMode.MouseKeyboard:
				return panAdd;
			}
			if(Input.touchCount < 2) {
				return -Input.touches[0].deltaPosition * Time.deltaTime * 5f * screenSizeF;
			}
			
			// Two fingers pan by the sum of their deltas at half the one-finger factor, which is
			// their average at the full factor.
			return (Input.touches[0].deltaPosition + Input.touches[1].deltaPosition) * -2.5f * Time.deltaTime * screenSizeF;
		}
	}

	public Vector2 rotateAdd {
		get {
			switch(inputMode) {
				case Main.InputMode.MouseKeyboard:
				return new Vector2(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y"));
			}
			return Input.touches[0].deltaPosition * Time.deltaTime * 3 * screenSizeF;
		}
	}

}
