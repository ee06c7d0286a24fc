using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Press feedback that moves scale and color toward the down values on press and restores them on
/// release. Presses on a non-interactable button are ignored.
/// </summary>
public class ButtonInteraction : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public Transform ScaleTarget;
    public Image ColorTarget;

    public Vector3 DownScale;
    public Color DownColor;

    public float FadeDuration = 0;

    float timer = 0;

    Button button;
    Vector3 originScale;
    Color originColor;

    /// <summary>
    /// The original values are captured in Awake, so targets assigned later are not recorded.
    /// </summary>
    void Awake()
    {
        if (ScaleTarget != null)
        {
            originScale = ScaleTarget.localScale;
        }
        if (ColorTarget != null)
        {
            originColor = ColorTarget.color;
        }
        button = GetComponent<Button>();
    }

    bool downing = false;
    public void OnPointerDown(PointerEventData eventData)
    {
        if (button != null && !button.interactable)
        {
            return;
        }
        if (!downing)
        {
            timer = 0;
            downing = true;
        }
        // The timer restarts at zero for each new press and gains one frame's deltaTime per call.
        // For example, 0.016 / 0.1 moves 16% of the way in the first frame.
        timer += Time.deltaTime;
        if (ScaleTarget != null)
        {
            if (FadeDuration == 0)
            {
                ScaleTarget.localScale = DownScale;
            }
            else
            {
                ScaleTarget.localScale = Vector3.Lerp(originScale, DownScale, timer / FadeDuration);
            }
        }
        if (ColorTarget != null)
        {
            if (FadeDuration == 0)
            {
                ColorTarget.color = DownColor;
            }
            else
            {
                ColorTarget.color = Color.Lerp(originColor, DownColor, timer / FadeDuration);
            }
        }
    }

    /// <summary>
    /// Pointer-down comes once per press, so while the press is held the fade goes on each frame.
    /// </summary>
    void Update()
    {
        if (downing)
        {
            OnPointerDown(null);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (button != null && !button.interactable)
        {
            return;
        }
        downing = false;
        if (ScaleTarget != null)
        {
            ScaleTarget.localScale = originScale;
        }
        if (ColorTarget != null)
        {
            ColorTarget.color = originColor;
        }
    }

}
