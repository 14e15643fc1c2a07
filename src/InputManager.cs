using UnityEngine;

/// <summary>
/// Turns touches on the stage into gestures: a short tap is Single, a press kept past HOLD_TIME is
/// Hold (following the finger), a press that travels SLIDE_DISTANCE pixels is Slide.
/// LastClickPosition is the ground point under the finger. Single and Slide last one frame.
/// </summary>
public class InputManager : MonoSingleton<InputManager>
{
    public static float HOLD_TIME = 0.3f;
    public static float SLIDE_DISTANCE = 60f;

    [HideInInspector] public InputState ClickState = InputState.None;
    [HideInInspector] public Vector3 LastClickPosition;

    float m_PressTime;
    Vector3 m_PressPos;
    bool m_Holding;
    bool m_Slid;

    void Update()
    {
        if (ClickState == InputState.Single || ClickState == InputState.Slide)
        {
            ClickState = InputState.None;
        }

        if (Input.GetMouseButtonDown(0))
        {
            m_PressTime = 0;
            m_PressPos = Input.mousePosition;
            m_Holding = m_Slid = false;
        }
        else if (Input.GetMouseButton(0))
        {
            m_PressTime += Time.unscaledDeltaTime;
            if (!m_Holding && !m_Slid && (Input.mousePosition - m_PressPos).magnitude > SLIDE_DISTANCE)
            {
                m_Slid = true;
                ClickState = InputState.Slide;
                LastClickPosition = ToGround(Input.mousePosition);
            }
            else if (!m_Slid && m_PressTime >= HOLD_TIME)
            {
                m_Holding = true;
                ClickState = InputState.Hold;
                LastClickPosition = ToGround(Input.mousePosition);
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            if (!m_Holding && !m_Slid)
            {
                ClickState = InputState.Single;
                LastClickPosition = ToGround(Input.mousePosition);
            }
            else
            {
                ClickState = InputState.None;
            }
        }
    }

    static Vector3 ToGround(Vector3 screen)
    {
        Camera cam = Camera.main;
        return cam.ScreenToWorldPoint(new Vector3(screen.x, screen.y, cam.transform.position.y));
    }
}
