/*
 * Drives one tutorial hint that highlights a control: the move stick, the fire button or the
 * sniper button. Show sets the title, reveals the matching placeholder and the light effect, and
 * remembers the target Transform. PlayAnimation then tweens that placeholder onto the target's
 * position over 1.5 seconds. On completion it activates the target and hides the hint, so Show
 * must be called before PlayAnimation.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public class TutorialControlElement : ElementAnimator
{
    public enum ElementType
    {
        MoveControl, FireButton, SniperButton
    }

    public Text Title;
    public GameObject MoveControl;
    public GameObject FireButton;
    public GameObject SniperButton;

    public Animation LightAnimation;

    private Tween _showTween;
    private ElementType elementType;
    
    private Transform moveTo;
    
    public void Show(string message, ElementType moveType, Transform to)
    {
        // Any tween still running from an earlier hint is killed, so its completion cannot
        // activate a stale target or hide this new hint.
        if (_showTween != null)
        {
            _showTween.Kill();
        }
        elementType = moveType;
        moveTo = to;

        Title.text = message;
        LightAnimation.gameObject.SetActive(true);

        switch (moveType)
        {
            case ElementType.MoveControl:
                MoveControl.SetActive(true);
                FireButton.SetActive(false);
                SniperButton.SetActive(false);
                break;

            case ElementType.FireButton:
                MoveControl.SetActive(false);
                FireButton.SetActive(true);
                SniperButton.SetActive(false);
                break;

            case ElementType.SniperButton:
                MoveControl.SetActive(false);
                FireButton.SetActive(false);
                SniperButton.SetActive(true);
                break;
            // An ElementType value outside the three named members returns without calling
            // base.Show.
            default:
                return;
        }

        base.Show();
    }

    public void PlayAnimation()
    {
        LightAnimation.gameObject.SetActive(false);
        GameObject moveObject;
        switch (elementType)
        {
            case ElementType.MoveControl:
                moveObject = MoveControl;
                break;

            case ElementType.FireButton:
                moveObject = FireButton;
                break;

            case ElementType.SniperButton:
                moveObject = SniperButton;
                break;
            default:
                return;
        }

        // The tween is created paused and then played at once. Its OnComplete callback is what
        // makes the real control visible.
        _showTween = moveObject.GetComponent<RectTransform>().DOMove(moveTo.GetComponent<RectTransform>().position, 1.5f).OnComplete(() =>
        {
            moveTo.gameObject.SetActive(true);
            Hide();
        }).Pause();

        _showTween.Play();
    }
}
