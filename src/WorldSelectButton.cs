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

        // Lock stays visible unless the sector is cleared; it is hidden only here, once, at Start.
        if (GameStats.isSectorCleared(worldKey))
        {
            lockObject.SetActive(false);
        }

        uiButton.OnClick += LoadStage;
    }

    /// <summary>
    /// Unsubscribes on disable while Start subscribes only once, so a re-enabled button stops
    /// responding to clicks.
    /// </summary>
    void OnDisable()
    {
        uiButton.OnClick -= LoadStage;
    }

    void LoadStage()
    {
        if (isPaused) { return; }
        // Cleared state is read again on each click, so a sector cleared after Start still loads.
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
