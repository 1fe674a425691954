/*
 * Shows a map label of heart sprites, background and text, and plays its pop-down clip when
 * WorldSelectBonus raises OnCLickedBonus; isVisible, set by Show, FadeIn and FadeOut, stops
 * FadeOut replaying it.
 */
using UnityEngine;
using TMPro;

public class MapSign : MonoBehaviour {

	public SpriteRenderer[] hearts;
	public SpriteRenderer bg;
	public TextMeshPro _txt;
	public Animation _animGrp;
	public Sprite heartOn;

	private bool isVisible = true;
	private void Start () {
		WorldSelectBonus.OnCLickedBonus += TriggerFadeout;
	}

	/// <summary>
	/// Unsubscribes so the static event holds no handler on a destroyed sign.
	/// </summary>
	private void OnDestroy () {
		WorldSelectBonus.OnCLickedBonus -= TriggerFadeout;
	}

	private void TriggerFadeout (WorldSelectBonus _bonus) {
		FadeOut ();
	}

	public void SetText (string _text) {
		_txt.text = _text;
	}

	public void Show (bool _input) {
		foreach (SpriteRenderer renderer in hearts) {
			renderer.enabled = _input;
		}
		isVisible = _input;
		bg.enabled = _input;
		_txt.GetComponent<MeshRenderer> ().enabled = _input;
	}

	public void FadeIn () {
		_animGrp.Play ("mapLabelPopUp");
		isVisible = true;
	}

	public void FadeOut () {
		if (isVisible) {
			_animGrp.Play ("mapLabelPopDown");
			isVisible = false;
		}
	}

	public void SetHearts (int _heartAmount) {
		// Only turns hearts on, from index 0; _heartAmount must not exceed hearts.Length.
		for (int i = 0; i < _heartAmount; i++) {
			hearts[i].sprite = heartOn;
		}
	}
}
