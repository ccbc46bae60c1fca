/*
 * Blends the camera from a snapshot of its current pose into the pose supplied by the selected
 * CameraBase mode, then hands control fully to that mode. SetMode records the from-values and
 * resets the blend factor modeT to 0. Each LateUpdate moves modeT toward 1 and writes the
 * interpolated position, rotation, FOV and near clip to the camera. When modeT reaches exactly 1,
 * modeSet fires once, and OnModeSet resets every mode except the active one.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {

	public Main main;
	public float modeSwitchSpeed = 2;
	public EasingMode easingModePosition;
	public EasingMode easingModeRotation;
	public EasingMode easingModeFOV;
	public EasingMode easingModeClip;
	public CameraBase[] cameraModes;
	CameraBase targetMode;

	public delegate void ModeSet(int _mode);
	public ModeSet modeSet;

	bool waitForModeSet;
	int mode;
	/// <summary>
	/// Registered on modeSet in Awake, so inactive modes are reset only after a transition has
	/// fully finished.
	/// </summary>
	void OnModeSet(int _mode) {
		for(int i = 0; i < cameraModes.Length; i++) {
			if(i != _mode) cameraModes[i].Reset();
		}
	}

	void Awake() {
		modeSet += OnModeSet;
		fromPosition = transform.position;
		fromRotation = transform.rotation;
		fromFOV = camera.fieldOfView;
		fromClipNear = camera.nearClipPlane;
		// Index 0 is the starting mode; cameraModes must hold at least one entry.
		targetMode = cameraModes[0];
	}

	public bool isMoving {
		get {
			return targetMode.GetMoving();
		}
	}

	/// <summary>
	/// The camera must already be in its current pose when this is called, because that pose
	/// becomes the start of the blend. _mode must be a valid index into cameraModes.
	/// </summary>
	public void SetMode(int _mode) {
		mode = _mode;

		fromPosition = transform.position;
		fromRotation = transform.rotation;
		fromFOV = camera.fieldOfView;
		fromClipNear = camera.nearClipPlane;

		targetMode = cameraModes[_mode];

		modeT = 0;
		waitForModeSet = true;
	}

	public bool inputEnabled = true;
	void LateUpdate() {
		// Input flags are pushed to every mode, not only the active one, so switching modes never
		// leaves a mode with a stale input state.
		foreach(CameraBase cam in cameraModes) {
			cam.inputEnabled = inputEnabled;
		}

		// While tools or the UI are in use, the blend is paused and the camera transform is not
		// written.
		if(main.tools.isUsed || main.references.uiInterface.isUsed) {
			return;
		}

		modeT = Ease.LerpValue(modeT, 1, 0, 1, modeSwitchSpeed, modeSwitchSpeed);
		
		// Exact equality is required here, so the callback fires only once modeT has settled at 1.
		if(waitForModeSet && modeT == 1f) {
			modeSet(mode);
			waitForModeSet = false;
		}

		transform.position = targetPosition;
		transform.rotation = targetRotation;
		camera.fieldOfView = targetFOV;
		camera.nearClipPlane = targetClipNear;
	}

#region Mode Transition

	private float modeT = 1f;
	private Vector3 fromPosition = Vector3.zero;
	private Quaternion fromRotation = Quaternion.identity;
	private float fromFOV = 45;
	private float fromClipNear = 10f;

	/// <summary>
	/// When modeT is 0 or less the snapshot is returned, and when it is 1 or more the live mode
	/// pose is returned. Between those values each property eases with its own EasingMode.
	/// </summary>
	Vector3 targetPosition {
		get {
			if(modeT <= 0) return fromPosition;
			if(modeT >= 1) return targetMode.GetPosition();
			return Ease.V3(fromPosition, targetMode.GetPosition(), modeT, easingModePosition);
		}
	}

	Quaternion targetRotation {
		get {
			if(modeT <= 0) return fromRotation;
			if(modeT >= 1) return targetMode.GetRotation();
			return Quaternion.Slerp(fromRotation, targetMode.GetRotation(), Ease.Float(modeT, easingModeRotation));
		}
	}
	
	float targetFOV {
		get {
			if(modeT <= 0) return fromFOV;
			if(modeT >= 1) return targetMode.fieldOfView;
			return Mathf.Lerp(fromFOV, targetMode.fieldOfView, Ease.Float(modeT, easingModeFOV));
		}
	}

	float targetClipNear {
		get {
			if(modeT <= 0) return fromClipNear;
			if(modeT >= 1) return targetMode.clipNear;
			return Mathf.Lerp(fromClipNear, targetMode.clipNear, Ease.Float(modeT, easingModeClip));
		}
	}

	#endregion
}
