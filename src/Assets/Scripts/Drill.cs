/*
 * Samples tagged colliders along a vertical ray and returns them as an ordered list of named
 * layers with depth and thickness. Entries follow layerOrder, not hit order, and a tag hit more
 * than once yields one entry per hit.
 */
using UnityEngine;

public class Drill : MonoBehaviour {
	
	public LayerMask layerMask;
	
	RaycastHit[] hits;
	public static string[] layerOrder = new string[]{"Water", "QP", "Devon", "Silur", "Ordoviitsium", "Kambrium", "Ediacara", "Aluskord"};
	

	public Profile GetProfile(Vector2 coords) {
		
		// The ray starts at height 10 and runs 100 units down at world (coords.x, coords.y), so
		// hit.distance-10 is the depth below y=0.
		hits = Physics.RaycastAll(new Vector3(coords.x, 10f, coords.y), Vector3.down, 100, layerMask);
		Profile profile = new Profile();
		profile.layers = new Layer[0];
		
		foreach(string layer in layerOrder) {
			
			foreach(RaycastHit hit in hits) {
				if(hit.collider.gameObject.tag == layer) {
					Layer lyr = new Layer();
					
					lyr.name = layer;
					lyr.z = Mathf.Round(CoordinateConverter.ConvertZToLEst(hit.distance-10f));
					
					System.Array.Resize(ref profile.layers, profile.layers.Length+1);
					profile.layers[profile.layers.Length-1] = lyr;
				}
			}
		}
		
		if(profile.layers.Length == 0) {
			return profile;
		}
		
		// set thickness
		for(int i = 0; i < profile.layers.Length-1; i++) {
			profile.layers[i].thickness = profile.layers[i+1].z - profile.layers[i].z;
		}
		profile.layers[profile.layers.Length-1].thickness = 1000 - profile.layers[profile.layers.Length-1].z;
		
		// z is negated only after thicknesses are computed, so the thicknesses keep their sign.
		foreach(Layer lyr in profile.layers) {
			lyr.z = -lyr.z;
		}
		
		return profile;
	}
	
	[System.Serializable]
	public class Layer {
		public string name;
		public float z;
		public float thickness;
	}
	
	[System.Serializable]
	public class Profile {
		public Layer[] layers;
	}
	
}
