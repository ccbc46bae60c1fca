/*
 * Moves a target Transform in its parent's local space for a side-on viewing camera. Local x
 * serves as zoom distance, while local y and z are panned. GetPosition updates the input mode,
 * applies zoom or pan scaled by the current x, clamps all three axes, and sets clipNear just short
 * of x. Reset restores the local pose captured in Start.
 */
using UnityEngine;

public class CameraViewer : CameraBase {
	
	public Transform target;
	public float panSpeed = 1f;
	public float zoomSpeed = 20f;
	
	public float minZoom = 9.99f;
	public float maxZoom = 100f;
	
	public float zOffset = 0.01f;

	private Vector3 defaultLocalPosition;
	private Quaternion defaultLocalRotation;

	void Start() {
		defaultLocalPosition = target.localPosition;
		defaultLocalRotation = target.localRotation;
		// A 270° yaw offset is applied on top of the target's rotation in GetRotation.
		rotationOffset = Quaternion.Euler(0, 270, 0);
	}

	Quaternion rotationOffset = Quaternion.identity;
	private bool isMoving = true;
	public override Vector3 GetPosition() {
		if(inputEnabled) {
			// From None or Pan, the mode follows input directly, and StartZoom runs on entering
			// Zoom. Zoom holds until all input is released.
			switch(mode) {
				case Mode.None:
					mode = getMode;
					if(mode == Mode.Zoom) StartZoom();
					break;
				case Mode.Zoom: if(getMode == Mode.None) mode = Mode.None; break;
				default:
					mode = getMode;
					if(mode == Mode.Zoom) StartZoom();
					break;
			}
		} else {
			if(getMode == Mode.None) {
				mode = Mode.None;
			}
		}
		
		
		Vector3 transformAdd = Vector3.zero;
		switch(mode) {
			case Mode.Zoom:
				// The step is proportional to the current distance. With zoomAdd 0.1, zoomSpeed 20
				// and x 50, x grows by 10.
				transformAdd = new Vector3(zoomAdd * 0.1f * zoomSpeed * target.localPosition.x, 0, 0);
				break;
			case Mode.Pan:
				Vector3 p = panAdd;
				transformAdd = new Vector3(0, p.y, p.x) * panSpeed * target.localPosition.x;
				break;
		}
		
		// All arguments read the old local x. The y bounds widen with distance: at x 50, y stays
		// within -26..4.
		target.localPosition = new Vector3(
			Mathf.Clamp(target.localPosition.x + transformAdd.x, minZoom, maxZoom),
			Mathf.Clamp(target.localPosition.y + transformAdd.y, -0.5f * target.localPosition.x - 1, 0.1f * target.localPosition.x - 1),
			Mathf.Clamp(target.localPosition.z + transformAdd.z, -70, 70));
		
		// The near clip follows the zoom so it sits zOffset in front of the target distance.
		clipNear = target.localPosition.x - zOffset;

		isMoving = mode != Mode.None;
		return target.position;
	}
	
	public override Quaternion GetRotation() {
		return target.rotation * rotationOffset;
	}
	
	public override void Reset() {
		target.localPosition = defaultLocalPosition;
		target.localRotation = defaultLocalRotation;
	}

	public override bool GetMoving() {
		return isMoving;
	}

	[System.Serializable]
	public enum Mode {
		None = 0,
		Zoom = 1,
		Pan = 2,
	}

	Mode mode = Mode.None;

	Mode getMode {
		get {
			if(inputZoom) {
				return Mode.Zoom;
			} else if(inputPan) {
				return Mode.Pan;
			}
			
			return Mode.None;
		}
	}

	private bool inputZoom {
		get {
			switch(inputMode) {
				case Main.InputMode.MouseKeyboard:
					// Left plus right buttons means zoom, so inputPan explicitly excludes that
					// combination.
					return (Input.GetAxis("Mouse ScrollWheel") != 0 || (Input.GetMouseButton(0) && Input.GetMouseButton(1)));
			}
			
			return Input.touchCount >= 2;
		}
	}
	
	private bool inputPan {
		get {
			switch(inputMode) {
				case Main.InputMode.MouseKeyboard:
				if(Input.GetMouseButton(0) && Input.GetMouseButton(1)) return false;
				return (Input.GetMouseButton(0) || Input.GetMouseButton(1) || Input.GetMouseButton(2));
			}
			
			return Input.touchCount == 1;
		}
	}
}
