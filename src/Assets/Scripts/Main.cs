/*
 * Holds shared state: the current input mode and flags for whether the UI and tools are in use,
 * grouped in serializable nested objects created along with the component.
 */
using UnityEngine;

public class Main : MonoBehaviour {

	public enum LayerName { Water, QP, Devon, Silur, Ordoviitsium, Kambrium, Ediacara, Aluskord }
	public enum InputMode { MouseKeyboard, Touch }

	public References references = new References();
	public Tools tools = new Tools();

	[System.Serializable]
	public class References {
		public InputMode inputMode;
		public UIInterface uiInterface = new UIInterface();
	}

	[System.Serializable]
	public class UIInterface {
		public bool isUsed;
	}

	[System.Serializable]
	public class Tools {
		public bool isUsed;
	}
}
