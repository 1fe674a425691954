/*
 * Labels the object's text mesh "STAGE" plus the active scene's name, then fades it out after a
 * one-second wait.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class TextBox : MonoBehaviour
{
    tk2dTextMesh tm;

    #region Unity_Framework
    void Start()
    {
        tm = GetComponent<tk2dTextMesh>();
        tm.text = "STAGE " + SceneManager.GetActiveScene().name;

        StartCoroutine(FadeOut(1f, 0f, 2f));
    }
    #endregion

    private IEnumerator FadeOut(float alphaStart, float alphaFinish, float time)
    {
        yield return new WaitForSeconds(1f);
        float elapsedTime = 0.0f;
        tm.color = new Color(tm.color.r, tm.color.g, tm.color.b, alphaStart);
        float temAlpha = alphaStart;
        while (elapsedTime < time)
        {
            // Lerps from the running alpha rather than the start value, so each frame removes a
            // growing share of what remains; at elapsed 1 of 2 seconds, half the remaining alpha
            // goes per frame.
            temAlpha = Mathf.Lerp(temAlpha, alphaFinish, (elapsedTime / time));

            elapsedTime += Time.deltaTime;
            tm.color = new Color(tm.color.r, tm.color.g, tm.color.b, temAlpha);
            yield return new WaitForEndOfFrame();
        }
        yield return null;
    }
}                          
