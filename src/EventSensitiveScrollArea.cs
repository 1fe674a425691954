/*
 * Keeps a selected item inside the visible part of a vertical ScrollRect. When the selected
 * object's top or bottom leaves the window worked out from the current normalized position, it
 * scrolls just past that edge and leaves x at 0.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class EventSensitiveScrollArea : MonoBehaviour
{
    /// <summary>
    /// Extra scroll beyond the edge, as a fraction of the item's height. For example, a 40-unit
    /// item is scrolled 12 units further than needed.
    /// </summary>
    static float               SCROLL_MARGIN = 0.3f;

    ScrollRect                 sr;

    public void Awake()
    {
        // OnUpdateSelected reads this cached ScrollRect, so the component must sit on the same
        // object.
        sr = gameObject.GetComponent<ScrollRect>();
    }

    public void OnUpdateSelected(BaseEventData eventData)
    {
        float               contentH    = sr.content.rect.height;
        float               viewH       = sr.viewport.rect.height;
        // Scrollable range. For example, with content 1000 and viewport 200 this is 800.
        float               totalFactor = contentH - viewH;

        float               objCenter       = eventData.selectedObject.transform.localPosition.y;
        float               objTop          = objCenter + eventData.selectedObject.GetComponent<RectTransform>().rect.height / 2;
        float               objBottom       = objCenter - eventData.selectedObject.GetComponent<RectTransform>().rect.height / 2;

        // Visible window in the content's local y. With the numbers above, normalized y 1 gives
        // top -200 and bottom 0, and y 0 gives -1000 and -800.
        float               invisibleTop    = totalFactor * sr.normalizedPosition.y - contentH;
        float               invisibleBottom = invisibleTop + viewH;
        float               scrollTarget = 0.0f;
        // The first branch handles an item above the window and the second an item below it. A
        // fully visible item returns without scrolling.
        if (objTop > invisibleBottom)
            scrollTarget = (objTop - viewH) + eventData.selectedObject.GetComponent<RectTransform>().rect.height * SCROLL_MARGIN;
        else if (objBottom < invisibleTop)
            scrollTarget = objBottom - eventData.selectedObject.GetComponent<RectTransform>().rect.height * SCROLL_MARGIN;
        else
            return;

        // Inverse of the mapping above, with scrollTarget as the new window start. The result is
        // clamped to 0..1, and x is reset to 0.
        float               newNormal = (scrollTarget + contentH) / (contentH - viewH);
        sr.normalizedPosition = new Vector2(0, Mathf.Clamp01(newNormal));
    }
}
