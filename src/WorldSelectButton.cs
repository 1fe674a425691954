/*
 * A world-select button loads its sector's stage through the scene's WorldManager when that sector
 * is cleared; otherwise it shakes the lock and plays a locked sound, and pausing makes it ignore
 * clicks.
 */
using UnityEngine;
using Ew;
public class WorldSelectButton : MonoBehaviour
{
    public string selectTemplate = "HillSelect";

    public StageList.SectorKeys worldKey;

    public tk2dUIItem uiButton;

    public GameObject lockObject;

    WorldManager _manager;

    bool isPaused;
    void Start()
    {
        _manager = FindObjectOfType<WorldManager>();

        // This file only ever hides the lock and never shows it again.
        if (GameStats.isSectorCleared(worldKey))
        {
            lockObject.SetActive(false);
        }
    }

    /// <summary>
    /// Subscribes on each enable and unsubscribes on disable, so a re-enabled button responds to
    /// clicks again.
    /// </summary>
    void OnEnable()
    {
        uiButton.OnClick += LoadStage;
    }

    void OnDisable()
    {
        uiButton.OnClick -= LoadStage;
    }

    void LoadStage()
    {
        if (isPaused) { return; }
        // Cleared state is checked again at click time rather than relying on the check in Start.
        if (GameStats.isSectorCleared(worldKey))
        {
            _manager.LoadStage(selectTemplate, worldKey);
        }
        else
        {
            iTween.ShakePosition(lockObject, new Vector3(0.2f, 0.2f, 0), 0.5f);
            AudioController.Play("levellocked");
        }
    }

    public void SetPaused(bool _input)
    {
        isPaused = _input;
    }
}
