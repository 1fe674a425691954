/*
 * Serializable holder of five integer indices for the selected category, item, subitem, playlist
 * and playlist entry.
 */
using System;
using UnityEngine;

[Serializable]
public class AudioController_CurrentInspectorSelection
{
	public int currentCategoryIndex;
	public int currentItemIndex;
	public int currentSubitemIndex;
	public int currentPlaylistEntryIndex;
	public int currentPlaylistIndex;
}
