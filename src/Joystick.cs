using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// On-screen stick. Position is the push on each axis from -1 to 1, and zero while released.
/// </summary>
public class Joystick : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    // スティックが倒しきりになる距離(ピクセル)
    [SerializeField]
    private float radius = 100f;

    public Vector2 Position { get; private set; }

    public void OnPointerDown(PointerEventData eventData)
    {
        OnDrag(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        Vector2 center = transform.position;
        Vector2 push = (eventData.position - center) / radius;
        Position = new Vector2(Mathf.Clamp(push.x, -1f, 1f), Mathf.Clamp(push.y, -1f, 1f));
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        Position = Vector2.zero;
    }
}
