/*
 * A bonus on the world map shows its lock, and a can-buy hint based on the player's money and
 * unlocked state. It passes clicks to one static handler unless paused. The click subscription is
 * made in Start and removed in OnDestroy, and DoUnlockedFancy plays the unlock effects and marks
 * the bonus unlocked.
 */
using UnityEngine;
using Ew;
public class WorldSelectBonus : MonoBehaviour
{
    public delegate void ClickedBonus(WorldSelectBonus _bonusInfo);

    public StageList.SectorKeys worldKey;

    public tk2dUIItem _button;

    public GameObject _lock;

    public string selectTemplate = "HillSelect";

    public int cost = 1;

    public GameObject canBuyHint;

    public ParticleSystem unlockParticle;

    public Animator _unlockAnimation;

    /// <summary>
    /// Shared by every bonus; each click passes the clicked instance, so one listener can tell the
    /// bonuses apart.
    /// </summary>
    public static ClickedBonus OnCLickedBonus;

    public bool isUnlocked;

    public Sprite worldIcon;

    bool isPaused;
    void Start()
    {
        _button.OnClick += BaseClicked;
    }

    public void SetUnlocked(bool _input)
    {
        _lock.SetActive(!_input);
        isUnlocked = _input;
    }

    public void SetCanBuy()
    {
        int _moneys = GameStats.GetMoneyAvailable();
        bool _show = false;
        // The hint shows only for a locked bonus the player can afford, e.g. 3 money with cost 1
        // shows it.
        if (_moneys >= cost && !isUnlocked)
        {
            _show = true;
        }
        else
        {
            _show = false;
        }

        canBuyHint.SetActive(_show);
    }

    public void DoUnlockedFancy()
    {
        GetComponent<WorldMapLevelInfoLabel>().Hide();
        _lock.SetActive(false);
        unlockParticle.Play();
        AudioController.Play("bonusUnlock");
        _unlockAnimation.Play("Appear");

        canBuyHint.SetActive(false);
        isUnlocked = true;
    }

    void OnDestroy()
    {
        _button.OnClick -= BaseClicked;
    }

    void BaseClicked()
    {
        if (isPaused) { return; }
        OnCLickedBonus(this);
    }

    public void SetPaused(bool _input)
    {
        isPaused = _input;
    }
}
