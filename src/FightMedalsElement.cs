/*
 * Animates one pooled medal popup. Show fills in the icon and text and plays a scale tween that
 * also widens the element. Hide runs at the end of the tween or when called directly; it
 * deactivates the element and hands it back to FightMedals, which may reshow it at once with a
 * queued medal.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FightMedalsElement : MonoBehaviour
{
    public bool isActive { get; private set; }
    public Image        Icon;
    public TextCompressionField Text;
    public TextCompressionField TextBack;
    public Image        ExpIcon;

    private Sequence            _showSequence;
    private RectTransform       _myTransform;
    private float               _showWidth;
    private Vector2             _rectSize;
    private FightMedals         _medalController;

    /// <summary>
    /// Caches the designed width so SetScale can scale it; Init must run before Show or Hide.
    /// </summary>
    public void Init(FightMedals medalController)
    {
        _myTransform = GetComponent<RectTransform>();
        _rectSize = _myTransform.sizeDelta;
        _showWidth = _rectSize.x;

        _medalController = medalController;
        Hide();
    }

    public void Show(Sprite icon, string text, bool exp)
    {
        if (!string.IsNullOrEmpty(text))
        {
            Text.text = text;
            TextBack.text = text;
            Text.gameObject.SetActive(true);
            TextBack.gameObject.SetActive(true);
        }
        else
        {
            Text.gameObject.SetActive(false);
            TextBack.gameObject.SetActive(false);
        }
        ExpIcon.gameObject.SetActive(exp);

        Icon.sprite = icon;
        SetScale(0f);
        gameObject.SetActive(true);

        // Killing the old tween without completing it also stops its Hide callback from running.
        if (_showSequence != null)
            _showSequence.Kill(false);

        // The sequence grows from 0 to 1.2 in 0.3s, drops to 1 in 0.1s, holds for 2s, then shrinks
        // to 0 in 0.5s, so the element is visible for about 2.9s before Hide runs.
        _showSequence = DOTween.Sequence();
        _showSequence.
            Append(DOVirtual.Float(0f, 1.2f, 0.3f, SetScale)).
            Append(DOVirtual.Float(1.2f, 1f, 0.1f, SetScale)).
            AppendInterval(2f).
            Append(DOVirtual.Float(1f, 0f, 0.5f, SetScale)).
            OnComplete(Hide);

        _showSequence.Play();

        isActive = true;
    }

    private void SetScale(float scale)
    {
        Vector3 vector = new Vector3(scale, scale, scale);
        _myTransform.localScale = vector;

        // Width follows scale so the horizontal grid makes room; for example, a 100-unit element
        // is 120 wide at the 1.2 peak. NeedUpdate asks FightMedals to rebuild the grid layout.
        _rectSize.x = _showWidth * scale;
        _myTransform.sizeDelta = _rectSize;

        FightMedals.NeedUpdate = true;
    }

    public void Hide()
    {
        if (_showSequence != null)
            _showSequence.Kill(false);

        gameObject.SetActive(false);
        // Set before MedalReady, which may reshow this element and set it true again.
        isActive = false;

        _medalController.MedalReady(this);
    }
}
