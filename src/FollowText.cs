/*
 * Places this RectTransform beside a UI Text, spacing units away on the chosen side. The distance
 * is measured from the text's preferred width, so the icon follows the real string length. SetIcon
 * does the layout and runs on Start, on OnEnable and from the context menu. FixedUpdate also calls
 * it whenever the preferred width differs from the last layout. The icon's pivot is moved to the
 * edge facing the text, so its anchored x marks that edge.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Positions the icon next to the text
/// </summary>
public class FollowText : MonoBehaviour
{
    public enum Side { Right, Left };
    public Side side = Side.Right;
    public int spacing = 5;
    public bool moveTextToCenter = false; 

    [SerializeField]
    private Text text;
    private RectTransform textRT = null;
    private RectTransform RT = null;
    private Image image = null;

    /// <summary>
    /// Preferred width used by the last layout; FixedUpdate compares against it so layout reruns
    /// only when the string's width changes.
    /// </summary>
    private float m_TextWidth = 0;
    /// <summary>
    /// Text position captured in Start. moveTextToCenter offsets from this copy, so repeated
    /// layouts do not push the text further each time.
    /// </summary>
    private Vector2 m_TextAnchoredPostion;

    void Start()
    {
        if (text != null)
        {
            textRT = text.GetComponent<RectTransform>();
            m_TextAnchoredPostion = new Vector2(textRT.anchoredPosition.x, textRT.anchoredPosition.y);
            RT = GetComponent<RectTransform>();
            SetIcon();

        }
    }

    private void FixedUpdate()
    {
        if (text != null)
        {
            if (m_TextWidth != text.preferredWidth)
                SetIcon();
        }
    }

    void OnEnable()
    {
        SetIcon();
    }

    [ContextMenu("Update Icon Position")]
    public void SetIcon()
    {
        // OnEnable can run before Start, so references are filled on demand here. Start does
        // nothing when text is unset.
        if (textRT == null)
            Start();
        // Returns before m_TextWidth is recorded, so FixedUpdate keeps retrying while the rect has
        // zero width and the preferred width differs from the stored one.
        if (textRT == null || textRT.rect.width == 0)
            return;
        m_TextWidth = text.preferredWidth;
        if (side == Side.Right)
        {
            if (moveTextToCenter)
                textRT.anchoredPosition = new Vector2(m_TextAnchoredPostion.x - RT.sizeDelta.x / 2, m_TextAnchoredPostion.y);
            RT.pivot = new Vector2(0, RT.pivot.y);
            if (text.alignment == TextAnchor.UpperCenter || text.alignment == TextAnchor.MiddleCenter || text.alignment == TextAnchor.LowerCenter)
            {
                RT.anchoredPosition = new Vector2(textRT.rect.width * (1 - textRT.pivot.x) + m_TextWidth / 2 + spacing + textRT.anchoredPosition.x, RT.anchoredPosition.y);
            }
            if (text.alignment == TextAnchor.UpperLeft || text.alignment == TextAnchor.MiddleLeft || text.alignment == TextAnchor.LowerLeft)
            {
                // For left-aligned text, the icon's left edge goes spacing past the text's end:
                // preferred width 80, spacing 5 and text x 0 give icon x 85. Right-aligned text
                // matches neither branch and leaves the icon's x unchanged.
                RT.anchoredPosition = new Vector2(m_TextWidth + spacing + textRT.anchoredPosition.x, RT.anchoredPosition.y);
            }
        }
        else if (side == Side.Left)
        {

            if (moveTextToCenter)
                textRT.anchoredPosition = new Vector2(m_TextAnchoredPostion.x + RT.sizeDelta.x / 2, m_TextAnchoredPostion.y);
            // A pivot x of 1 makes the icon's anchored x its right edge, the side facing the text.
            RT.pivot = new Vector2(1, RT.pivot.y);
            if (text.alignment == TextAnchor.UpperCenter || text.alignment == TextAnchor.MiddleCenter || text.alignment == TextAnchor.LowerCenter)
            {
                RT.anchoredPosition = new Vector2(textRT.rect.width * textRT.pivot.x - m_TextWidth / 2 - spacing + textRT.anchoredPosition.x, RT.anchoredPosition.y);
            }
            if (text.alignment == TextAnchor.UpperLeft || text.alignment == TextAnchor.MiddleLeft || text.alignment == TextAnchor.LowerLeft)
            {
                // The icon's right edge sits spacing units left of the text position: text x 20
                // and spacing 5 give 15.
                RT.anchoredPosition = new Vector2(-spacing + textRT.anchoredPosition.x, RT.anchoredPosition.y);
            }
            else if (text.alignment == TextAnchor.UpperRight || text.alignment == TextAnchor.MiddleRight || text.alignment == TextAnchor.LowerRight)
            {
                RT.anchoredPosition = new Vector2(-(m_TextWidth + spacing + textRT.anchoredPosition.x), RT.anchoredPosition.y);
            }
        }
    }
}
