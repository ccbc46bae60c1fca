// The host's part: builds the scene Unity would load, plays its frames and runs one command a line from standard input.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

// Parsing and printing use the invariant culture, so numbers are read and written with a '.'
// decimal point whatever the machine's locale.
CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
Scene scene = new Scene();
string line;
// Reads until end of input. RemoveEmptyEntries drops repeated spaces, and a blank line gives an
// empty array, which Run answers with Usage.
while((line = Console.ReadLine()) != null) {
	Console.WriteLine(scene.Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)));
}

public class Scene {
	const string Usage = "usage: drill X Y | raster X Y | plane X Y DEG | section enable|disable|double|activate|deactivate | bumped on|off | layer NAME on|off | mode N | mouse BUTTONS DX DY WHEEL FRAMES | touch DX DY [DX2 DY2] FRAMES | ui on|off";
	/// <summary>
	/// Each layer is a box: x and z extents in input units, with top and bottom depths that go
	/// through CoordinateConverter.ConvertZ. Each bottom equals the next layer's top (0, -30, -60,
	/// -300, -500), so the boxes stack without gaps.
	/// </summary>
	static readonly (Main.LayerName name, float x0, float x1, float z0, float z1, float top, float bottom)[] layers = {
		(Main.LayerName.Water, 1, 30, -40, -21, 0, -30),
		(Main.LayerName.QP, 1, 75, -71, -21, -30, -60),
		(Main.LayerName.Devon, 1, 75, -71, -45, -60, -300),
		(Main.LayerName.Silur, 1, 75, -71, -21, -300, -500)
	};

	public Main main;
	public Drill drill;
	public RasterData raster;
	public Transform plane;
	public CrossSection crossSection;
	public CrossSectionTurboSlice turboSlice;
	public Camera camera;
	public CameraController controller;
	public CameraOrbiter orbiter;
	public CameraViewer viewer;
	bool modeSwitched;

	public Scene() {
		// Clears the static frame and input state so a new Scene starts from no objects and no
		// pressed input.
		Player.objects.Clear();
		Input.axes.Clear();
		Input.touches = new Touch[0];
		Input.multiTouchEnabled = false;
		main = new GameObject("Main").AddComponent<Main>();
		drill = new GameObject("Drill").AddComponent<Drill>();
		// Selects only layer 8, which Box gives every layer box.
		drill.layerMask = 1 << 8;
		raster = new GameObject("Raster").AddComponent<RasterData>();
		// Spans x 1..75 and -71..-21, the footprint of the widest layer boxes. Each of the four
		// texture pixels has a distinct colour, so raster output shows which pixel was sampled.
		raster.extents = new Rect(1, -71, 74, 50);
		raster.texture = new Texture2D(2, 2);
		raster.texture.SetPixel(0, 0, new Color(1, 0, 0));
		raster.texture.SetPixel(1, 0, new Color(0, 1, 0));
		raster.texture.SetPixel(0, 1, new Color(0, 0, 1));
		raster.texture.SetPixel(1, 1, new Color(1, 1, 1));

		GameObject section = new GameObject("CrossSection");
		plane = section.transform;
		plane.position = new Vector3(40, 0, -46);
		crossSection = section.AddComponent<CrossSection>();
		// The same component is stored both in the field and in the cross-section.
		turboSlice = crossSection.csTurboSlice = section.AddComponent<CrossSectionTurboSlice>();
		turboSlice.turboSlice = section.AddComponent<TurboSlice>();
		// GroupOf picks by index, so this order matters: 0 is Bumped with Diffuse as fall-back,
		// and 1 is Diffuse with none.
		crossSection.shaderGroups = new[] { Group("Bumped", "Diffuse"), Group("Diffuse", null) };
		crossSection.csObjects = layers.Select(l => new CrossSection.CSObject { sliceTargetName = l.name, shaderGroupName = GroupOf(l.name).name }).ToArray();
		turboSlice.targets = layers.Select(l => new CrossSectionTurboSlice.SliceTarget {
			layerName = l.name,
			renderer = Box(l.name.ToString(), new Vector3(l.x0, CoordinateConverter.ConvertZ(l.bottom), l.z0), new Vector3(l.x1, CoordinateConverter.ConvertZ(l.top), l.z1), GroupOf(l.name).shaderEnabled)
		}).ToArray();
		GameObject viewerTarget = new GameObject("ViewerTarget");
		// As a child of the plane, the viewer target moves and turns with the section.
		viewerTarget.transform.parent = plane;
		viewerTarget.transform.localPosition = new Vector3(50, -10, 0);

		GameObject cameraObject = new GameObject("Camera");
		camera = cameraObject.AddComponent<Camera>();
		orbiter = cameraObject.AddComponent<CameraOrbiter>();
		orbiter.main = main;
		orbiter.target = new GameObject("OrbiterTarget").transform;
		orbiter.target.position = new Vector3(40, -1.5f, -30);
		camera.transform.rotation = Quaternion.Euler(30, 0, 0);
		// Places the camera 80 units back along its 30° pitched view. Rotation * (0,0,-80) is (0,
		// 40, -69.28), so it starts at (40, 38.5, -99.28) looking at the target.
		camera.transform.position = orbiter.target.position + camera.transform.rotation * new Vector3(0, 0, -80);
		viewer = cameraObject.AddComponent<CameraViewer>();
		viewer.main = main;
		viewer.target = viewerTarget.transform;
		viewer.fieldOfView = 30;
		controller = cameraObject.AddComponent<CameraController>();
		controller.main = main;
		// The mode command indexes this array: 0 is the orbiter and 1 is the viewer.
		controller.cameraModes = new CameraBase[] { orbiter, viewer };
		controller.easingModePosition = controller.easingModeRotation = EasingMode.InOut;
		// SwitchMode watches this flag to know when a mode change has been signalled.
		controller.modeSet += _mode => modeSwitched = true;
		Player.Frame();
	}

	CrossSection.ShaderGroup GroupOf(Main.LayerName layerName) {
		// Water uses the Diffuse group, and every other layer uses Bumped.
		return crossSection.shaderGroups[layerName == Main.LayerName.Water ? 1 : 0];
	}

	static CrossSection.ShaderGroup Group(string name, string fallBackName) {
		// Each shader is named after its group and state, for example "Bumped/Active", so Layers
		// output shows which state each renderer is in.
		return new CrossSection.ShaderGroup {
			name = name, fallBackName = fallBackName, enabled = true,
			shaderEnabled = new Shader { name = name + "/Enabled" }, shaderDisabled = new Shader { name = name + "/Disabled" },
			shaderDisabledDouble = new Shader { name = name + "/DisabledDouble" }, shaderActive = new Shader { name = name + "/Active" }
		};
	}

	static MeshRenderer Box(string name, Vector3 min, Vector3 max, Shader shader) {
		GameObject box = new GameObject(name) { tag = name, layer = 8 };
		Vector3[] v = new Vector3[8];
		for(int i = 0; i < 8; i++) {
			// Bits of i choose the corner: bit 0 for x, bit 1 for y, bit 2 for z. For example, i =
			// 5 (binary 101) gives (max.x, min.y, max.z).
			v[i] = new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z);
		}
		// Twelve triangles, two for each of the six faces.
		int[] triangles = { 0, 2, 1, 1, 2, 3, 4, 5, 6, 5, 7, 6, 0, 1, 4, 1, 5, 4, 2, 6, 3, 3, 6, 7, 0, 4, 2, 2, 4, 6, 1, 3, 5, 3, 7, 5 };
		box.AddComponent<MeshFilter>().mesh = new Mesh { vertices = v, triangles = triangles };
		box.AddComponent<Collider>();
		MeshRenderer renderer = box.AddComponent<MeshRenderer>();
		// A single material; Layers reads its shader at index 0.
		renderer.sharedMaterials = new[] { new Material(shader) };
		return renderer;
	}

	public void Frames(int count) {
		for(int i = 0; i < count; i++) {
			Player.Frame();
		}
	}

	public void Plane(Vector3 position, float degrees) {
		plane.position = position;
		plane.rotation = Quaternion.Euler(0, degrees, 0);
		// Called after the pose change so the clipping plane follows the new position and angle.
		crossSection.UpdateClippingPlane();
	}

	public void SwitchMode(int mode) {
		// Reset before SetMode, so a flag left over from an earlier switch cannot end the loop
		// early.
		modeSwitched = false;
		controller.SetMode(mode);
		// Runs frames until modeSet fires, capped at 500 so the call always returns.
		for(int i = 0; i < 500 && !modeSwitched; i++) {
			Player.Frame();
		}
	}

	public void Mouse(string buttons, float dx, float dy, float wheel, int frames) {
		main.references.inputMode = Main.InputMode.MouseKeyboard;
		Input.multiTouchEnabled = false;
		// Digits 0 to 2 in the string press those buttons; for example, "02" presses 0 and 2.
		// Other characters are ignored.
		Input.mouseButtons = Enumerable.Range(0, 3).Select(b => buttons.Contains((char)('0' + b))).ToArray();
		Input.axes["Mouse X"] = dx;
		Input.axes["Mouse Y"] = dy;
		Input.axes["Mouse ScrollWheel"] = wheel;
		Frames(frames);
		// After the held frames, buttons and axes are released and one more frame runs so the
		// release is seen.
		Input.mouseButtons = new bool[3];
		Input.axes.Clear();
		Player.Frame();
	}

	public void Touches(Vector2[] deltas, int frames) {
		main.references.inputMode = Main.InputMode.Touch;
		Input.multiTouchEnabled = true;
		// Touches start 100 px apart on a row, at (300,300) and (400,300). Each frame, every
		// position is advanced by its delta before that frame runs.
		Input.touches = deltas.Select((d, i) => new Touch { position = new Vector2(300 + 100 * i, 300), deltaPosition = d }).ToArray();
		for(int f = 0; f < frames; f++) {
			for(int i = 0; i < deltas.Length; i++) {
				Input.touches[i].position += deltas[i];
			}
			Player.Frame();
		}
		Input.touches = new Touch[0];
		Player.Frame();
	}

	public string Layers() {
		// One line per target: the first material's shader name, then "hidden" if the renderer is
		// disabled, "slice" if a slice exists, otherwise "whole".
		return string.Join("\n", turboSlice.targets.Select(t => $"{t.layerName}: {t.activeRenderer.sharedMaterials[0].shader.name}, " + (!t.activeRenderer.enabled ? "hidden" : t.slice != null ? "slice" : "whole")));
	}

	public string CameraState() {
		return $"camera {camera.transform.position} rotation {camera.transform.eulerAngles} fov {camera.fieldOfView:F2} near {camera.nearClipPlane:F2}";
	}

	static float F(string s) => float.Parse(s);
	/// <summary>
	/// Takes a[1] and a[2] as input-space coordinates and converts them into the scene's plane.
	/// </summary>
	static Vector2 World(string[] a) => CoordinateConverter.ConvertXY(new Vector2(F(a[1]), F(a[2])));
	/// <summary>
	/// Any word other than on or off throws FormatException, which Run turns into Usage.
	/// </summary>
	static bool On(string s) => s switch { "on" => true, "off" => false, _ => throw new FormatException() };

	/// <summary>
	/// Unknown commands fall through to Usage. Bad numbers, missing arguments (IndexOutOfRange) and
	/// unknown layer names from Enum.Parse (ArgumentException) also give Usage. Any other exception
	/// propagates.
	/// </summary>
	public string Run(string[] a) {
		try {
			switch(a[0]) {
				case "drill":
					Drill.Profile profile = drill.GetProfile(World(a));
					if(profile.layers.Length == 0) return "no layers here";
					return string.Join("\n", profile.layers.Select(l => $"{l.name}: z {l.z} m, thickness {l.thickness} m"));
				case "raster":
					return raster.GetPixel(World(a)).ToString();
				case "plane":
					Vector2 world = World(a);
					// The converted second coordinate becomes world z, and the plane stays at
					// height 0.
					Plane(new Vector3(world.x, 0, world.y), F(a[3]));
					return $"plane at {plane.position}, normal {plane.right}";
				case "section":
					switch(a[1]) {
						case "enable": crossSection.Enable(); break;
						case "disable": crossSection.Disable(); break;
						case "double": crossSection.DisableDouble(); break;
						case "activate": crossSection.Activate(); break;
						case "deactivate": crossSection.Deactivate(); break;
						default: return Usage;
					}
					return Layers();
				case "bumped":
					crossSection.useBumpedShaders = On(a[1]);
					return $"useBumpedShaders {crossSection.useBumpedShaders}\n{Layers()}";
				case "layer":
					turboSlice.SetSliceTarget(Enum.Parse<Main.LayerName>(a[1]), On(a[2]));
					return Layers();
				case "ui":
					main.references.uiInterface.isUsed = On(a[1]);
					return "ui used: " + main.references.uiInterface.isUsed;
				case "mode":
					SwitchMode(int.Parse(a[1]));
					return CameraState();
				case "mouse":
					Mouse(a[1], F(a[2]), F(a[3]), F(a[4]), int.Parse(a[5]));
					return CameraState();
				case "touch":
					// Four tokens describe one touch and six describe two; the last token is
					// always the frame count.
					if(a.Length != 4 && a.Length != 6) return Usage;
					// a.Length / 2 - 1 gives the number of touches. For example, "touch 1 2 3 4
					// 10" yields deltas (1,2) and (3,4) over 10 frames.
					Touches(Enumerable.Range(0, a.Length / 2 - 1).Select(i => new Vector2(F(a[2 * i + 1]), F(a[2 * i + 2]))).ToArray(), int.Parse(a[a.Length - 1]));
					return CameraState();
			}
		} catch(Exception e) when(e is FormatException || e is IndexOutOfRangeException || e is ArgumentException) {
		}
		return Usage;
	}
}
