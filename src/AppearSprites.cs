/*
 * Plays an effect animation and shows or hides a renderer 0.3 seconds later.
 */
using System.Collections;
using UnityEngine;

public class AppearSprites : MonoBehaviour
{
    public Renderer renderer;
    public Animator appeareffect;
    string appearAnim = "Appear";

    // Use this for initialization
    void Start () {
        // Replaces the assigned prefab reference with a parented instance, so Appear and
        // DissAppear work only after Start has run.
        appeareffect = Instantiate(appeareffect, transform.position, Quaternion.identity);
        appeareffect.transform.parent = transform;
    }
	
	public void Appear()
    {
        StartCoroutine(AppearSequ());
    }

    IEnumerator AppearSequ()
    {
        appeareffect.Play(appearAnim);
        yield return new WaitForSeconds(0.3f);
        Show(true);
    }

    public void DissAppear()
    {
        StartCoroutine(DissAppearSequ());
    }

    IEnumerator DissAppearSequ()
    {
        // Hiding plays the same Appear clip as showing.
        appeareffect.Play(appearAnim);
        yield return new WaitForSeconds(0.3f);
        Show(false);
    }

    public void Show(bool _input)
    {    
        renderer.enabled = _input;   
    }
}
