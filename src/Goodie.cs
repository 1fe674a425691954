/*
 * A collectible pickup that hides its sprite, shadow and collider once taken. Init must run first
 * to record its save and tile positions. It also hides bonus-unlock items whose stage already
 * passes GameStats.isOnlyUnlocked. CollectMe is the one path that plays the explosion, sound and
 * popup, while SetCollected and ResetMe only toggle visibility and collision. IsActive reports the
 * inverse of collected.
 */
using UnityEngine;

public class Goodie : MonoBehaviour
{
    public bool isBonusUnlockItem;
    public string bonusStageToUnlock;
    public Animation _animatedText;
    public bool collected;
    private Vector3 myTilePos;
    public int goodieID;
    public SaveableVector3 savePos;
    public Renderer spriteRenderer;
    public GameObject blobShadow;
    public ParticleSystem explode;

    public void Init()
    {
        savePos = new SaveableVector3();
        // Casting truncates while myTilePos rounds, so the two can differ: x = 2.6 gives savePos.x
        // of 2 but a tile x of 3.
        savePos.x = (int)transform.position.x;
        savePos.y = (int)transform.position.y;
        savePos.z = (int)transform.position.z;

        myTilePos = new Vector3(Mathf.RoundToInt(transform.position.x), Mathf.RoundToInt(transform.position.y), Mathf.RoundToInt(transform.position.z));
        if (isBonusUnlockItem && GameStats.isOnlyUnlocked(bonusStageToUnlock))
        {
            collected = true;
            spriteRenderer.enabled = false;
            GetComponent<Collider>().enabled = false;
            blobShadow.SetActive(false);
        }
    }

    public void CollectMe()
    {
        // The guard makes repeat calls a no-op, so the effects play once per collection until
        // ResetMe clears the flag.
        if (!collected)
        {
            collected = true;
            spriteRenderer.enabled = false;
            blobShadow.SetActive(false);
            explode.Play();
            AudioController.Play("CollectExplode");
            GetComponent<Collider>().enabled = false;
            if (isBonusUnlockItem)
            {
                _animatedText.Play("BonusStagePopup");
            }
        }
    }

    public void SetCollected()
    {
        collected = true;
        spriteRenderer.enabled = false;
        GetComponent<Collider>().enabled = false;
        blobShadow.SetActive(false);
    }

    public void ResetMe()
    {
        collected = false;
        spriteRenderer.enabled = true;
        GetComponent<Collider>().enabled = true;
        blobShadow.SetActive(true);
    }

    public Vector3 GetTilePos()
    {
        return myTilePos;
    }

    public bool IsActive()
    {
        return !collected;
    }

    public void SetMeActive(bool _value)
    {
        // INVERTED!
        collected = !_value;
        // Unlike SetCollected and ResetMe, this leaves the collider as it is.
        spriteRenderer.enabled = _value;
        blobShadow.SetActive(_value);
    }

    public Vector3 GetCurrentTilePos()
    {
        return myTilePos;
    }
}
