/*
 * Drives an on-screen arrow that shows walk or talk targets. It scales in or out with iTween and
 * tints red-ish for half a second whenever the map raises OnWalkDenied.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GamePlayArrow : MonoBehaviour
{

    public SpriteRenderer _renderer;
    public Animator _anim;

    /// <summary>
    /// Starts true, so the Show(false) call in Awake actually runs and shrinks the arrow.
    /// </summary>
    bool isOn = true;

    public Color denyColor;

    void Awake()
    {
        Show(false);
    }

    private void OnEnable()
    {
        // The handler is added and removed with enable and disable, so a disabled or destroyed
        // arrow isn't left on the static event.
        map.OnWalkDenied += DoDeny;
    }

    private void OnDisable()
    {
        map.OnWalkDenied -= DoDeny;
    }

    public void DowWalk(Vector3 pos)
    {
        float speed = 10;
        // The Lerp factor is deltaTime times 10. At 0.02 s per frame the arrow covers 20% of the
        // remaining distance each call.
        if (!isOn) { Show(true); transform.position = Vector3.Lerp(transform.position, pos, Time.deltaTime * speed); _anim.Play("WalkArrow"); } else
        {
            _anim.Play("WalkArrow");
            transform.position = Vector3.Lerp(transform.position, pos, Time.deltaTime * speed);
        }
    }

    public void DoTalk(Vector3 pos)
    {
        Show(true); _anim.Play("TalkArrow"); transform.position = pos;
    }

    public void Show(bool input)
    {
        // Skips repeat calls so an identical tween isn't restarted.
        if (input == isOn) { return; }

        if (input)
        {
            iTween.ScaleTo(gameObject, iTween.Hash(
                "z", 1f,
                "x", 1f,
                "y", 1f,
                "time", 0.3f,
                "easetype", iTween.EaseType.easeOutCirc
                ));
        }
        else
        {
            iTween.ScaleTo(gameObject, new Vector3(0, 0, 0), 0.2f);
        }

        isOn = input;
    }

    public void DoDeny()
    {
        StartCoroutine(DenySequ());
    }

    IEnumerator DenySequ()
    {
        _renderer.color = denyColor;
        yield return new WaitForSeconds(0.5f);
        // Restores white rather than any earlier tint.
        _renderer.color = Color.white;
    }

}
