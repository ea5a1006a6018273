/*
 * Plays a reward animation for gaining a currency or another player parameter, then counts the
 * amount down into an optional on-screen counter. Show picks the icons and glow colour, opens the
 * window through an optional IElementAnimator and starts the glow clip. Timers at 20 and 90
 * percent of that clip play a sound and start ShowSecondStep. ShowSecondStep tweens the shown
 * number to zero while raising the counter, waits half a second, hides and destroys the window,
 * then runs onComplete.
 */
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine;

public class MoneyGainWindow : MonoBehaviour
{
    public Image BigIcon;
    public Image SmallIcon;

    public Text CountText;

    public Image Light;
    public Animation LightAnimation;
    public Sprite BlueLight;
    public Sprite YellowLight;

    public MoneyIcon[] Defaults;
    
    private Sequence _showSequence;

    public System.Action OnShow;
    public System.Action OnHide;

    public bool isActive { get; private set; }

    /// <summary>
    /// Cleared in OnDestroy; because Hide destroys the window, a ShowStatic after a finished
    /// animation finds or instantiates a new one.
    /// </summary>
    private static MoneyGainWindow _instance = null;
    private IElementAnimator animator;

    private void Awake()
    {
        _instance = this;

        animator = GetComponent<IElementAnimator>();
        if (animator != null)
        {
            animator.Init(false);
            animator.InstantHide();
        }

        Hide();
    }

    public static void ShowStatic(PlayerInfo.Param paramType, int count, System.Action onComplete = null, HungarUpperIndicator additionCounter = null, int additionCounterStartValue = 0, Sprite bigIconSprite = null)
    {
        GenerateWindow();

        _instance.Show(paramType, count, onComplete, additionCounter, additionCounterStartValue, bigIconSprite);
    }

    public void Show(PlayerInfo.Param paramType, int count, System.Action onComplete = null, HungarUpperIndicator additionCounter = null, int additionCounterStartValue = 0, Sprite bigIconSprite = null)
    {
        if (_showSequence != null)
        {
            // Kill(true) completes the previous sequence first, so its OnComplete runs: the
            // earlier window hides and its onComplete fires before this show starts.
            _showSequence.Kill(true);
        }

        Light.transform.localScale = Vector3.zero;

        SmallIcon.sprite = PlayerInfo.ParamIcon[paramType];
        if (bigIconSprite != null)
        {
            BigIcon.sprite = bigIconSprite;
        }
        else
        {
            // Without an explicit sprite, the first Defaults entry with a matching Type is used;
            // with no match, BigIcon keeps its previous sprite.
            for (int i = 0; i < Defaults.Length; i++)
            {
                if (Defaults[i].Type == paramType)
                {
                    BigIcon.sprite = Defaults[i].Icon;
                    break;
                }
            }
        }

        // PremiumMoney gets the blue glow, and Money, Experience, DeathmatchToken and Fuel get the
        // yellow one; any other type keeps the current Light sprite.
        switch (paramType)
        {
            case PlayerInfo.Param.Money:
                Light.sprite = YellowLight;
                break;
            case PlayerInfo.Param.PremiumMoney:
                Light.sprite = BlueLight;
                break;
            case PlayerInfo.Param.Experience:
                Light.sprite = YellowLight;
                break;
            case PlayerInfo.Param.DeathmatchToken:
                Light.sprite = YellowLight;
                break;
            case PlayerInfo.Param.Fuel:
                Light.sprite = YellowLight;
                break;
            default:
                break;
        }

        // The counter is stopped and preset to its starting value so the second step can drive it
        // from there.
        if (additionCounter != null)
        {
            additionCounter.Stop();
            additionCounter.CurrentValue = additionCounterStartValue;
        }

        CountText.text = count.ToString();

        if (animator != null)
        {
            // With an animator, the glow, sound and second step wait until the animator reports
            // the window shown; the branch below does the same at once when there is none.
            // Example: a 2 s glow clip plays the sound at 0.4 s and starts counting at 1.8 s.
            animator.OnShow = () =>
            {
                LightAnimation.Play();
                float lightAnimationLength = LightAnimation.GetClip("MoneyGainLight").length;

                Timer.StartTimer(lightAnimationLength * 0.2f, () =>
                {
                    Dordevel.SoundManager.Play("tank_buy");
                });

                Timer.StartTimer(lightAnimationLength * 0.9f, () =>
                {
                    ShowSecondStep(paramType, count, onComplete, additionCounter, additionCounterStartValue);
                });
            };
        }

        Show();

        if (animator == null)
        {
            LightAnimation.Play();
            float lightAnimationLength = LightAnimation.GetClip("MoneyGainLight").length;

            Timer.StartTimer(lightAnimationLength * 0.2f, () =>
            {
                Dordevel.SoundManager.Play("tank_buy");
            });

            Timer.StartTimer(lightAnimationLength * 0.9f, () =>
            {
                ShowSecondStep(paramType, count, onComplete, additionCounter, additionCounterStartValue);
            });
        }
    }

    private void ShowSecondStep(PlayerInfo.Param paramType, int count, System.Action onComplete = null, HungarUpperIndicator additionCounter = null, int additionCounterStartValue = 0)
    {
        // Counting takes a quarter second per unit, capped at 2.5 s: a count of 8 takes 2 s, and
        // any count above 10 takes 2.5 s.
        float countingAnimationTime = count > 10 ? 2.5f : (float)count / 4;

        if (additionCounter != null)
        {
            // At most 10 icons fly from the big icon to the counter text, whatever the count.
            MoneyMoveToAnimation.ExplosionToStatic(paramType, count > 10 ? 10 : count, BigIcon.transform.position, additionCounter.Text.transform.position);
        }
        _showSequence = DOTween.Sequence();

        int maxCount = count;

        if (additionCounter != null)
        {
            _showSequence.Append(DOTween.To(() =>
            {
                return count;
            }, (x) =>
            {
                CountText.text = x.ToString();
                // The counter rises by as much as the number has dropped: with start 50 and count
                // 8, it shows 55 at x 3 and ends at 58.
                additionCounter.CurrentValue = additionCounterStartValue + (maxCount - x);
            }, 0, countingAnimationTime));
        }
        else
        {
            _showSequence.Append(DOTween.To(() =>
            {
                return count;
            }, (x) =>
            {
                CountText.text = x.ToString();
            }, 0, countingAnimationTime));
        }
        _showSequence.AppendInterval(0.5f);
        // Independent update keeps the count running while Time.timeScale is zero.
        _showSequence.SetUpdate(true);
        if (onComplete != null)
        {
            _showSequence.OnComplete(() =>
            {
                // Hide runs before onComplete, so the callback sees the window already marked
                // inactive and being destroyed.
                Hide();
                onComplete();
            });
        }
        else
        {
            _showSequence.OnComplete(Hide);
        }
        _showSequence.Play();
    }

    private static void GenerateWindow()
    {
        if (_instance != null)
        {
            return;
        }

        _instance = FindObjectOfType<MoneyGainWindow>();

        if (_instance == null)
        {
            GameObject prefab = Instantiate(Resources.Load("Prefab/MoneyGainWindow") as GameObject);
            _instance = prefab.GetComponentInChildren<MoneyGainWindow>(true);
        }
    }

    public void Show()
    {
        if (animator != null)
        {
            animator.Show();
        }
        else
        {
            gameObject.SetActive(true);
        }
        isActive = true;
    }

    public void Hide()
    {
        if (animator != null)
        {
            animator.OnHide = () =>
            {
                Destroy(gameObject);
            };
            animator.Hide();
        }
        else
        {
            gameObject.SetActive(false);
            Destroy(gameObject);
        }
        isActive = false;
    }

    private void OnDestroy()
    {
        _instance = null;
    }
}
