/*
 * Shows one world entry as a shortened level name and an icon sprite chosen by state.
 */
using UnityEngine;

public class WorldMapSelector : MonoBehaviour {

	public WorldInfo info;
	public enum SelectorStates{created, solved,unsolved};
	public SelectorStates selectorState = SelectorStates.unsolved;
	private string createdSprite = "LevelSelectLevelBuild";
	private string solvedSprite = "LevelSelectCleared";
	private string unsolvedSprite = "LevelSelectNotFinished";


	public SetMeshText _textMesh;
	public tk2dSprite icon;

	public void SetWorldInfo(WorldInfo _info)
	{
		info = _info;
		string _sceneName = info.LevelName;
		// Names of five or more characters are cut to five, shorter ones stay whole, and "..." is
		// always appended: "Forest" becomes "Fores..." and "Sea" becomes "Sea...".
		if (_sceneName.Length >= 5) {
			_sceneName = info.LevelName.Substring (0, 5);
		}
		_sceneName = _sceneName + "...";
		_textMesh.SetText (_sceneName, true);

	}

	/// <summary>
	/// Only the icon changes; the selectorState field is not written here.
	/// </summary>
	public void SetState(SelectorStates _state)
	{
		if (_state == SelectorStates.created) {
			icon.SetSprite (createdSprite);
		}
		if (_state == SelectorStates.solved) {
			icon.SetSprite (solvedSprite);
		}
		if (_state == SelectorStates.unsolved) 
		{
			icon.SetSprite (unsolvedSprite);
		}

	}

	public WorldInfo GetWorldInfo()
	{

		return info;
	}
}
