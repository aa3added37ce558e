/*
 * Shows and hides a canvas by switching its Canvas, CanvasGroup alpha and raycast blocking, and
 * GraphicRaycaster together. It skips any of these that is not assigned and records the last
 * requested state.
 */
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;

public class GUICanvasHelper : MonoBehaviour
{
    public bool toggled { get { return m_toggled; } }
    private bool m_toggled = false;


    [SerializeField] private Canvas m_canvas;
    [SerializeField] private CanvasGroup m_canvasGroup;
    [SerializeField] private GraphicRaycaster m_raycaster;


    /// <summary>
    /// Without a Canvas this reports true, and setting it does nothing.
    /// </summary>
    public bool canvasEnabled { get { return m_canvas != null ? m_canvas.enabled : true; } set { if (m_canvas != null) m_canvas.enabled = value; } }
    /// <summary>
    /// Reads -1 when no CanvasGroup is assigned, a value that no real alpha in the 0 to 1 range can
    /// take.
    /// </summary>
    public float alpha { get { return m_canvasGroup != null ? m_canvasGroup.alpha : -1; } set { if (m_canvasGroup != null) m_canvasGroup.alpha = value; } }
    public bool blocksRaycasts { get { return m_canvasGroup != null ? m_canvasGroup.blocksRaycasts : true; } set { if (m_canvasGroup != null) m_canvasGroup.blocksRaycasts = value; } }
    /// <summary>
    /// Reflects the last Show, Hide or Toggle call rather than the components, so setting the
    /// properties above does not change it.
    /// </summary>
    public bool visible { get { return m_toggled; } }
    
    /// <summary>
    /// A partial alpha such as 0.5 still blocks raycasts and enables the raycaster.
    /// </summary>
    public void Show(float p_alpha=1)
    {
        if (m_canvas != null)
            m_canvas.enabled = true;

        if (m_canvasGroup != null)
        {
            m_canvasGroup.alpha = p_alpha;
            m_canvasGroup.blocksRaycasts = true;
        }

        if (m_raycaster != null)
            m_raycaster.enabled = true;

        m_toggled = true;
    }
    
    public void Hide()
    {
        if (m_canvas != null)
            m_canvas.enabled = false;

        if (m_canvasGroup != null)
        {
            m_canvasGroup.alpha = 0;
            m_canvasGroup.blocksRaycasts = false;
        }

        if (m_raycaster != null)
            m_raycaster.enabled = false;


        m_toggled = false;
    }


    public void Toggle(bool p_value)
    {
        if (p_value)
            Show();
        else
            Hide();
        m_toggled = p_value;
    }
}
