using TMPro;
using UnityEngine;

/// <summary>
/// Copies the whole text asset into the label once at startup, so later edits to the asset are not
/// shown.
/// </summary>
public class Credit : MonoBehaviour {
	public TextAsset text;
	public TextMeshProUGUI label;

	// Start is called before the first frame update
	void Start() {
		label.text = text.text;
	}

	// Update is called once per frame
	void Update() {
	}
}
