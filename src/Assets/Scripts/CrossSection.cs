/*
 * Shows a cross-section by swapping shaders on the renderers of listed layers and passing the
 * plane to their materials. Each CSObject names a layer, whose renderer comes from
 * CrossSectionTurboSlice, and a shader group that supplies the shader for the current ShaderMode.
 * A disabled group defers to its fallback group. Enable and Disable first restore unsliced meshes,
 * while DisableDouble has real slices cut before the shaders change.
 */
using UnityEngine;

public class CrossSection : MonoBehaviour {

	public CrossSectionTurboSlice csTurboSlice;
	public ShaderMode shaderMode;
	private Matrix4x4 m;
	public ShaderGroup[] shaderGroups;

	/// <summary>
	/// Setting this reapplies shaders at once, because the enabled flag decides whether a CSObject
	/// resolves to this group or to its fallback.
	/// </summary>
	public bool useBumpedShaders {
		get {
			return System.Array.Find(shaderGroups, g => g.name == "Bumped").enabled;
		}
		set {
			System.Array.Find(shaderGroups, g => g.name == "Bumped").enabled = value;
			SetShaders(shaderMode);
		}
	}
	
	public CSObject[] csObjects;

	
	[System.Serializable]
	public class ShaderGroup {
		public string name;
		public Shader shaderEnabled;
		public Shader shaderDisabled;
		public Shader shaderDisabledDouble;
		public Shader shaderActive;

		public bool enabled;
		public string fallBackName;

		public Shader GetShader(ShaderMode shaderMode) {
			switch(shaderMode) {
				case ShaderMode.Enabled:
				return shaderEnabled;
				case ShaderMode.Disabled:
				return shaderDisabled;
				case ShaderMode.Active:
				return shaderActive;
			}
			// DisabledDouble, and any value not matched above, gets the double shader.
			return shaderDisabledDouble;
		}
	}

	[System.Serializable]
	public class CSObject {
		public Main.LayerName sliceTargetName;
		public string shaderGroupName;
	}

	[System.Serializable]
	public enum ShaderMode {
		Enabled = 0,
		Disabled = 1,
		DisabledDouble = 2,
		Active = 3,
		}
	
	void Start() {
		UpdateClippingPlane();
	}
	
	public void Activate() {
		SetShaders(ShaderMode.Active);
	}

	public void Deactivate() {
		// Leaving Active switches to DisabledDouble shaders without recutting slices; any other
		// mode goes to Disabled.
		if(shaderMode == ShaderMode.Active) {
			SetShaders(ShaderMode.DisabledDouble);
		} else {
			SetShaders(ShaderMode.Disabled);
		}
	}
	
	public void Enable() {
		csTurboSlice.Disable();
		SetShaders(ShaderMode.Enabled);
	}
	
	public void Disable() {
		csTurboSlice.Disable();
		SetShaders(ShaderMode.Disabled);
	}
	
	public void DisableDouble() {
		csTurboSlice.UpdateSliceTargets();
		SetShaders(ShaderMode.DisabledDouble);
	}
	
	public void UpdateClippingPlane() {
		
		if(shaderMode != ShaderMode.Enabled) {
			return;
		}
		
		Quaternion rotation = Quaternion.Inverse(transform.rotation);
		m = Matrix4x4.TRS(Vector3.zero, rotation, Vector3.one);
		
		// Rotating the position by the inverse rotation gives the plane's offset along its own
		// right axis.
		float sectionDepth = (rotation * transform.position).x;

		foreach(CSObject csObject in csObjects) {
			UpdateMaterials(GetRenderer(csObject), sectionDepth, m);
		}
	}
	
	void UpdateMaterials(MeshRenderer r, float sectionDepth, Matrix4x4 m) {
		
		if(r == null) {
			return;
		}
		
		// sharedMaterials sets the values on the materials the renderer already holds, without
		// making new instances.
		foreach(Material material in r.sharedMaterials) {
			material.SetFloat("section_depth", sectionDepth);
			material.SetMatrix("_Rotation", m);
		}
	}
	
	void SetShaders(ShaderMode _shaderMode) {
		// The mode is stored first because GetShader reads the field, and UpdateClippingPlane
		// afterwards acts only when the new mode is Enabled.
		shaderMode = _shaderMode;
		
		foreach(CSObject csObject in csObjects) {

			Shader shader = GetShader(csObject);
			MeshRenderer r = GetRenderer(csObject);
			if(r != null) {
				foreach(Material m in r.materials) {
					m.shader = shader;
				}
			}

		}
		UpdateClippingPlane();
	}

	private MeshRenderer GetRenderer(CSObject csObject ) {
		return csTurboSlice.GetRenderer(csObject.sliceTargetName);
	}

	private Shader GetShader(CSObject csObject) {
		return GetShaderGroup(csObject.shaderGroupName).GetShader(shaderMode);
	}

	private ShaderGroup GetShaderGroup(string _name) {
		foreach(ShaderGroup csShaderGroup in shaderGroups) {
			if(csShaderGroup.name == _name) {
				if(csShaderGroup.enabled) {
					return csShaderGroup;
				} else {
					// get fallback
					return GetShaderGroup(csShaderGroup.fallBackName);
				}
			}
		}
		return null;
	}
}
