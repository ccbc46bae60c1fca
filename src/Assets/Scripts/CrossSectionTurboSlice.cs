/*
 * Cuts layer meshes with TurboSlice along a plane placed on this transform and tracks which
 * renderer shows for each layer. Each SliceTarget keeps its original renderer and, after a cut, a
 * slice object that takes over as activeRenderer. UpdateSliceTargets rebuilds slices from the
 * originals, and Disable destroys them and shows the originals again, subject to each target's
 * enabled flag.
 */
using UnityEngine;

public class CrossSectionTurboSlice : MonoBehaviour {

	/// <summary>
	/// Position, one unit up and one unit back span a plane that contains up and forward, so its
	/// normal lies along right.
	/// </summary>
	private Vector3[] tri {
		get {
			return new Vector3[] { 
				transform.position, 
				transform.position + transform.up, 
				transform.position - transform.forward
			};
		}
	}
	
	public TurboSlice turboSlice;
	
	[System.Serializable]
	public class SliceTarget {
		public Main.LayerName layerName;
		public MeshRenderer renderer;
		[HideInInspector]
		public GameObject slice;
		public bool recalculateTangents = true;
		public bool enabled = true;
		public MeshRenderer activeRenderer {
			get {
				if(slice != null) {
					return slice.renderer as MeshRenderer;
				}
				return renderer;
			}
		}
		public void RecalculateTangents() {
			if(!recalculateTangents) {
				return;
			}
			// This reads the slice's mesh, so it runs only after a slice has been stored.
			MeshFilter f = slice.GetComponent<MeshFilter>();
			Vector4[] tangents = new Vector4[f.mesh.vertexCount];
			for(int i = 0; i < tangents.Length; i++) {
				tangents[i] = new Vector4(1,0,0,-1);
			}
			f.mesh.tangents = tangents;
		}
	}
	
	public SliceTarget[] targets;
	
	public void SetSliceTarget(Main.LayerName _layerName, bool to) {
		foreach(SliceTarget target in targets) {
			if(target.layerName == _layerName) {
				target.enabled = to;
				target.activeRenderer.enabled = to;
			}
		}
	}
	
	public MeshRenderer GetRenderer(Main.LayerName _layerName) {
		foreach(SliceTarget target in targets) {
			if(target.layerName == _layerName) {
				return target.activeRenderer;
			}
		}	
		return null;
	}
	
	public void UpdateSliceTargets() {
		foreach(SliceTarget target in targets) {
			Slice(target);
		}
	}
	
	public void Disable() {
		foreach(SliceTarget target in targets) {
			Reset(target);
		}
	}
	
	void Slice(SliceTarget sliceTarget) {
		
		if(sliceTarget.slice != null) {
			DestroyImmediate(sliceTarget.slice);
		}

		GameObject[] slices = turboSlice.splitByTriangle(sliceTarget.renderer.gameObject, tri, false);
		// If the first piece returned is the original object, no cut happened and no slice is
		// stored; otherwise the first piece is kept and any second piece destroyed.
		if(slices[0] != sliceTarget.renderer.gameObject) {
			if(slices.Length > 1)
				Destroy(slices[1]);

			sliceTarget.slice = slices[0];
			sliceTarget.RecalculateTangents();
		}

		// the original object is kept in place; it is only shown when no slice exists
		// and its center lies on the visible side of the plane.
		
		float centerSide = Vector3.Dot(sliceTarget.renderer.bounds.center - transform.position, transform.right);

		bool renderActive = sliceTarget.slice == null && centerSide < 0;
		
		sliceTarget.renderer.enabled = renderActive;
		// With a slice, activeRenderer is the slice and shows if the target is enabled; without
		// one, it is the original and shows only when the center lies on the visible side.
		sliceTarget.activeRenderer.enabled = sliceTarget.enabled && (renderActive || sliceTarget.slice != null);
	}
	
	void Reset(SliceTarget sliceTarget) {
		if(sliceTarget.slice == null) {
			sliceTarget.renderer.enabled = sliceTarget.enabled;
			return;
		}
		
		DestroyImmediate(sliceTarget.slice);
		sliceTarget.renderer.enabled = sliceTarget.enabled;
		
	}
}
