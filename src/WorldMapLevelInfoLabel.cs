/*
 * Shows a hover sign for a world map entry. At start it takes the sector from a WorldSelectButton
 * on the same object, or else a WorldSelectBonus, sets the localized headline and heart rating,
 * and hides the sign. Mouse enter and exit fade the sign in and out unless paused.
 */
using System.Collections.Generic;
using UnityEngine;

public class WorldMapLevelInfoLabel : MonoBehaviour {

	public MapSign _sign;



	private WorldSelectButton _button;
	private WorldSelectBonus _bonus;

	private bool isPaused;
	void Start ()
	{
		_button = GetComponent<WorldSelectButton> ();
		_bonus = GetComponent<WorldSelectBonus> ();
		int numberOfHearts = 0;
		if(_button)
		{	
			_sign.SetText (Localization.Get (_button.worldKey + "Headline"));
			numberOfHearts = ReturnNumberOfHearts (_button.worldKey);
		}
		else if(_bonus)
		{
			_sign.SetText (Localization.Get (_bonus.worldKey + "Headline"));
			numberOfHearts = ReturnNumberOfHearts (_bonus.worldKey);
		}
		// With neither component present, the headline is left unset and the rating is 0.
		_sign.Show (false);
		_sign.SetHearts (numberOfHearts);
	}

	/// <summary>
	/// Rates the sector's total hearts against three per level. With 4 levels, 0 gives 0, 3 (below
	/// one per level) gives 1, 7 gives 2, and 12 gives 3. A sector with no levels gives 0.
	/// </summary>
	int ReturnNumberOfHearts(StageList.SectorKeys _worldKey)
	{
		List<string> sectorlevels = StageList.getLevelsOfWorld (_worldKey);
		int maxScore = sectorlevels.Count * 3;
		int gold = maxScore / 3;
		int realScore = 0;
		foreach (string item in sectorlevels) {
			realScore += GameStats.GetHearts (item);
		}
		int returnValue = 0;
		if(realScore == 0)
		{
			returnValue = 0;
		}
		else if(realScore < gold)
		{
			returnValue = 1;
		}
		else if (realScore < maxScore) {
			returnValue = 2;
		} 
		else 
		{
			returnValue = 3;
		}
	
		return returnValue ;
	}

	public void Hide()
	{
		_sign.FadeOut ();
	}
	void OnMouseEnter()
	{
		if (isPaused) {
			return;
		}
		_sign.Show (true);
		_sign.FadeIn ();

	}

	void OnMouseExit()
	{
		if (isPaused ) {
			return;
		}
		_sign.FadeOut ();

	}

	public void Pause(bool _input)
	{
		isPaused = _input;
	}


}
