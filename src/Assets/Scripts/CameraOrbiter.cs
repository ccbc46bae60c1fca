/*
 * Orbits a camera around a movable target Transform, driven by mouse or touch input. GetPosition
 * initialises the yaw, pitch and distance from the current transform on its first call, then runs
 * Orbit. Orbit picks an input mode, applies zoom, pan or rotation, and rebuilds the cached
 * rotation and position that GetRotation returns. It also derives clipNear from the distance.
 * isMoving is true while any mode is active.
 */
using UnityEngine;

public class CameraOrbiter : CameraBase {
	
	public float distance = 100;
	public float minDistance = 15;
	public float maxDistance = 100;
	
	public float xSpeed = 7;
	public float ySpeed = 7;
	
	public float yMinLimit;
	public float yMaxLimit = 70;
	
	public float zoomSpeed = 0.2f;
	public float panSpeed = 0.03f;
	
	private float x;
	private float y;
	public Transform target;
	
	/// <summary>
	/// GetRotation returns the value computed here, so it is only current after GetPosition has run
	/// in the same frame.
	/// </summary>
	public override Vector3 GetPosition() {
		if (!initiated) {			
			Vector3 angles = transform.eulerAngles;
			x = angles.y;
			y = angles.x;
			distance = Vector3.Distance(transform.position, target.position);
			
			initiated = true;
		}
		
		Orbit ();
		
		clipNear = nearClipPlane;
		return position;
	}

	public override Quaternion GetRotation() {
		return rotation;
	}

	public override void Reset() {
	}

	private Vector3 position = Vector3.zero;
	private Quaternion rotation = Quaternion.identity;
	private bool isMoving = true;
	public override bool GetMoving() {
		return isMoving;
	}

	private float nearClipPlane {
		get {
			// baseNear grows with distance beyond 25 units. At distance 100, baseNear is 75,
			// giving 75²·0.003 ≈ 16.9 for mouse and 28.1 for touch. At distance 15 or less, it
			// bottoms out at 1 for mouse and 2 for touch.
			float baseNear = Mathf.Clamp(distance - 25, 1f, 100f);
			switch(main.references.inputMode) {
				case Main.InputMode.MouseKeyboard:
				return Mathf.Clamp(baseNear * baseNear * 0.003f, 1, 100);
			}
			return Mathf.Clamp(baseNear * baseNear * 0.005f, 2, 100);
		}
	}

	private bool inputZoom {
		get {
			switch(inputMode) {
				case Main.InputMode.MouseKeyboard:
				// Scroll, or left plus right without middle, both count as zoom, so this is
				// checked before pan and rotate claim those buttons.
				return (Input.GetAxis("Mouse ScrollWheel") != 0 || (Input.GetMouseButton(0) &&  Input.GetMouseButton(1) && !Input.GetMouseButton(2)));
			}
			// touch handled in CameraBase
			return false;
		}
	}

	private bool inputPan {
		get {
			switch(inputMode) {
				case Main.InputMode.MouseKeyboard:
				return ((Input.GetMouseButton(1) || Input.GetMouseButton(2)) && !Input.GetMouseButton(0));
			}
			return false;
		}
	}
	
	private bool inputRotate {
		get {
			switch(inputMode) {
				case Main.InputMode.MouseKeyboard:
				return Input.GetMouseButton(0) && !Input.GetMouseButton(1) && !Input.GetMouseButton(2);
			}
			return Input.touchCount == 1;
		}
	}

	private bool inputPanZoom {
		get {
			switch(inputMode) {
				case Main.InputMode.MouseKeyboard:
				return false;
			}
			return (Input.touchCount >= 2);
		}
	}

	[System.Serializable]
	public enum Mode {
		None = 0,
		Zoom = 1,
		Pan = 2,
		Rotate = 3,
		PanZoom = 4,
		}
	
	/// <summary>
	/// Priority is Zoom, then Rotate, then Pan, then PanZoom. With one touch, rotate wins over the
	/// two-finger PanZoom.
	/// </summary>
	Mode getMode {
		get {
			if(inputZoom) {
				return Mode.Zoom;
			} else if(inputRotate) {
				return Mode.Rotate;
			} else if(inputPan) {
				return Mode.Pan;
			} else if(inputPanZoom) {
				return Mode.PanZoom;
			}
			
			return Mode.None;
		}
	}
	
	Mode mode;
	void StartMode(Mode _mode) {
		mode = _mode;

		// StartZoom runs only for touch, presumably to capture a starting pinch state; mouse zoom
		// needs no setup.
		if(inputMode == Main.InputMode.MouseKeyboard) return;  
		switch(mode) {
			case Mode.Zoom: StartZoom(); break;
			case Mode.PanZoom: StartZoom(); break;
		}
	}
	
	private bool initiated = false;
	
	/// <summary>
	/// The mode is sticky. Zoom holds until all input is released. PanZoom can drop to None or
	/// Rotate. Pan and Rotate can drop to None or switch into a zoom mode, but never directly to
	/// each other.
	/// </summary>
	void Orbit () {
		
		if(inputEnabled) {
			Mode m = getMode;
			
			switch(mode) {
				case Mode.None:
					if(m != Mode.None) StartMode(m);
					break;
				case Mode.Zoom:
					if(m == Mode.None) mode = Mode.None;
					break;
				case Mode.PanZoom:
					if(m == Mode.None) mode = Mode.None;
					if(m == Mode.Rotate) mode = Mode.Rotate;
					break;
				default:
					if(m == Mode.None) mode = Mode.None;
					if(m == Mode.Zoom) StartMode(m);
					if(m == Mode.PanZoom) StartMode(m);
					break;
			}
		} else {
			if(getMode == Mode.None) {
				mode = Mode.None;
			}
		}
		
		switch(mode) {
			case Mode.Zoom:
				// This scales distance multiplicatively. For example, with zoomAdd 0.5 and
				// zoomSpeed 0.2, distance is multiplied by 1.1.
				distance += zoomAdd * distance * zoomSpeed;
				break;
			case Mode.Pan:
				// The pan is scaled by distance, so it covers more world space when zoomed out,
				// and it is expressed in camera-relative axes.
				target.position += transform.rotation * (panAdd * distance * panSpeed);
				// clamping
				Vector3 defaultTarget = new Vector3(40, -1.5f, -30f);
				// The target is kept within 90 units of a fixed point. A target at (140,-1.5,-30)
				// has an offset of 100, which is clamped back to (130,-1.5,-30).
				Vector3 cm = Vector3.ClampMagnitude(target.position - defaultTarget, 90);
				target.position = defaultTarget + cm;
				
				break;
			case Mode.Rotate:
				Vector2 ra = rotateAdd;
				x += ra.x * xSpeed; 
				y -= ra.y * ySpeed; 
				break;
			case Mode.PanZoom:
				distance += zoomAdd * distance * zoomSpeed;
				target.position += transform.rotation * (zoomPanAdd * distance * panSpeed);
				// clamping
				Vector3 defaultTargetZP = new Vector3(40, -1.5f, -30f);
				Vector3 cmZP = Vector3.ClampMagnitude(target.position - defaultTargetZP, 90);
				target.position = defaultTargetZP + cmZP;
				
				break;
		}
		
		
		distance = Mathf.Clamp (distance, minDistance, maxDistance);
		
		// Pitch is limited to yMinLimit..yMaxLimit. Yaw x is left unclamped and can grow freely.
		y = ClampAngle (y, yMinLimit, yMaxLimit);
		
		rotation = Quaternion.Euler (y, x, 0);
		// The camera sits distance units behind the target along its own forward axis.
		position = rotation * (new Vector3 (0.0f, 0.0f, -distance)) + target.position;

		isMoving = mode != Mode.None;
	
	}		
	
	
	
	/// <summary>
	/// At most one 360° wrap is applied before clamping. For example, -400 becomes -40, then clamps
	/// to the 0..70 default range, giving 0.
	/// </summary>
	static float ClampAngle (float angle, float min, float max) {
		if (angle < -360)
			angle += 360;
		if (angle > 360)
			angle -= 360;
		return Mathf.Clamp (angle, min, max);
	}
}
