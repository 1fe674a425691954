using UnityEngine;

/// <summary>
/// Marker: a speech bubble that touches an object carrying this component bursts there
/// (SpeakBubble.OnTriggerEnter), so talk cannot pass through it.
/// </summary>
public class BubbleBlocker : MonoBehaviour
{
}
