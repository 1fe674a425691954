/*
 * Runs the purchase window for bonus worlds. At start it marks each bonus unlocked if its sector
 * is cleared, subscribes to bonus clicks and the window buttons, and closes the window. Clicking
 * an unlocked bonus loads its stage, while a locked one pauses and shows its localized description
 * and price. Unlock spends money and marks the sector cleared when the player can afford it;
 * otherwise it shakes the button, plays a sound and blinks a hint.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;




public class UnlockWindow : MonoBehaviour {

	public TextMeshPro l_des;
	public TextMeshPro l_price;
	public TextMeshPro l_collectMore;
	public TextMeshPro l_BonusHeader;
	public tk2dUIItem b_closeWindow;
	public tk2dUIItem b_unlock;
	public GameObject windowGRP;
	public WorldSelectBonus _selectedBonus;
	public SpriteRenderer _worldIcon;
	private WorldManager _manager;
	public Pause[] pauseable;


	void Start ()
	{
		_manager = FindObjectOfType<WorldManager> ();
		pauseable = FindObjectsOfType<Pause> ();
		foreach (WorldSelectBonus item in FindObjectsOfType<WorldSelectBonus>()) {
			bool isUnlocked = GameStats.isSectorCleared (item.worldKey);
			item.SetUnlocked (isUnlocked);
			item.SetCanBuy ();
		}
		// The bonus click event is static, so OnDestroy must remove this handler or a destroyed
		// window would still receive clicks.
		WorldSelectBonus.OnCLickedBonus += ButtonClicked;
		b_closeWindow.OnClick += CloseWindow_OnClick;
		b_unlock.OnClick += Unlock;
		CloseWindow_OnClick ();
		l_collectMore.enabled = false;


	}


	void OnDestroy ()
	{
		WorldSelectBonus.OnCLickedBonus -= ButtonClicked;
		b_closeWindow.OnClick -= CloseWindow_OnClick;
		b_unlock.OnClick -= Unlock;
	}

	void ButtonClicked (WorldSelectBonus _bonus)
	{
		_selectedBonus = _bonus;
		if (_bonus.isUnlocked) {
			LoadStage ();
			return;
		}
		Pause (true);
		windowGRP.SetActive (true);

		// The localization key is the sector key's name followed by "Des".
		string description = Localization.Get (_bonus.worldKey.ToString () + "Des");

		//Check if player can buy
		if (GameStats.GetMoneyAvailable () < _bonus.cost) {
			description += "\n" + Localization.Get ("NotEnoughMoney");
		}

		l_collectMore.enabled = false;
		l_des.text = description;
		// The price is followed by TextMeshPro's inline sprite tag for sprite 0.
		l_price.text = _bonus.cost + " <sprite=0>";
		l_BonusHeader.text = Localization.Get (_bonus.worldKey + "Headline");
		_worldIcon.sprite = _bonus.worldIcon;

	}

	void CloseWindow_OnClick ()
	{
		windowGRP.SetActive (false);
		// Stops a running hint blink so it cannot turn the label back on after the window closes.
		StopAllCoroutines ();
		l_collectMore.enabled = false;
		Pause (false);
	}

	void Unlock ()
	{
		Debug.Log (_selectedBonus.worldKey + "is Cleared"+ GameStats.isSectorCleared(_selectedBonus.worldKey));
		//Check money
		if (GameStats.GetMoneyAvailable () >= _selectedBonus.cost) {
			GameStats.SetSectorCleared (_selectedBonus.worldKey);
			GameStats.SpendMoney (_selectedBonus.cost);
			_selectedBonus.DoUnlockedFancy ();
			windowGRP.SetActive (false);
			Pause (false);

		} else 
		{
			// Restarts the blink from the beginning if the button is pressed again during it.
			StopAllCoroutines ();
			iTween.ShakePosition(b_unlock.gameObject, new Vector3(0.2f, 0.2f, 0), 0.5f); 
			AudioController.Play ("levellocked");
			StartCoroutine (CollectMore ());
		}
	}

	/// <summary>
	/// Blinks the hint three times, 0.5 seconds on and 0.2 off, about 2.1 seconds in all, and ends
	/// hidden.
	/// </summary>
	IEnumerator CollectMore()
	{
		l_collectMore.enabled = true;
		yield return new WaitForSeconds (0.5f);
		l_collectMore.enabled = false;
		yield return new WaitForSeconds (0.2f);
		l_collectMore.enabled = true;
		yield return new WaitForSeconds (0.5f);
		l_collectMore.enabled = false;
		yield return new WaitForSeconds (0.2f);
		l_collectMore.enabled = true;
		yield return new WaitForSeconds (0.5f);
		l_collectMore.enabled = false;
	}

	IEnumerator GotoBonusAfterUnlock()
	{
		yield return new WaitForSeconds (1);
		_manager.LoadStage (_selectedBonus.selectTemplate, _selectedBonus.worldKey);
	}

	void LoadStage()
	{
		
		_manager.LoadStage (_selectedBonus.selectTemplate, _selectedBonus.worldKey);
	}

	void Pause(bool _input)
	{
		foreach (Pause item in pauseable) {
			item.PauseMe (_input);
		}
	}

}
