/*
 * Presents the outcome of a league and credits its rewards. ShowStatic finds or instantiates the
 * single window. Show then pays out every reward price, totals coins and premium currency, and
 * builds a DOTween sequence that either plays a failure animation or counts each currency up from
 * zero. The sequence starts when the optional IElementAnimator reports the window shown, or at
 * once when there is no animator.
 */
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine;

public class LeagueRewardWindow : MonoBehaviour {

    [SerializeField]
    private Image leagueIcon;
    [SerializeField]
    private Image leagueIconNew;
    [SerializeField]
    private Image windowHead;

    [SerializeField]
    private GameObject leagueFailText;
    [SerializeField]
    private GameObject leagueRewards;

    [SerializeField]
    private Transform coinIcon;
    [SerializeField]
    private Transform crystalIcon;
    [SerializeField]
    private Text coinText;
    [SerializeField]
    private Text crystalText;

    [SerializeField]
    private Animation animation;

    [SerializeField]
    private Sprite headWon;
    [SerializeField]
    private Sprite headLose;


    private static LeagueRewardWindow instance;

    /// <summary>
    /// Fetched only when the window is instantiated from the prefab; an instance found in the scene
    /// keeps it null and uses plain SetActive.
    /// </summary>
    private IElementAnimator animator;

    private Sequence showSequence;

    /// <summary>
    /// Returns early when an instance already exists, so repeated ShowStatic calls reuse it.
    /// </summary>
    private static void GenerateWindow() {
        if (instance != null)
        {
            return;
        }

        instance = FindObjectOfType<LeagueRewardWindow>();

        if (instance == null)
        {
            GameObject prefab = Instantiate(Resources.Load("Prefab/LeagueRewardWindow") as GameObject);
            instance = prefab.GetComponent<LeagueRewardWindow>();
            instance.animator = instance.GetComponent<IElementAnimator>();
            if (instance.animator != null)
            {
                instance.animator.Init(false);
            }
        }
    }

    public static void ShowStatic(int league, int reward, int lastLeague, bool show)
    {
        GenerateWindow();

        instance.Show(league, reward, lastLeague, show);
    }

    public void Show(int league, int reward, int lastLeague, bool show)
    {
        if (showSequence != null)
        {
            showSequence.Kill();
        }

        showSequence = DOTween.Sequence();

        // The old icon comes from lastLeague and the new one from league; the new icon starts
        // hidden.
        leagueIcon.sprite = LeagueList.GetLeague(lastLeague).Icon;
        Price[] prices = LeagueList.GetRewards(league, reward);
        leagueIconNew.sprite = LeagueList.GetLeague(league).Icon;
        leagueIconNew.gameObject.SetActive(false);
        
        int coins = 0;
        int premiumCurrency = 0;

        // Every price is credited here, before the show flag is checked, so rewards are granted
        // even when nothing is displayed. Example: prices of 100 Money and 5 PremiumMoney give
        // coins 100 and premiumCurrency 5; other types are credited but not totalled.
        for (int i = 0; i < prices.Length; i++)
        {
            PlayerInfo.Add(prices[i]);
            if (prices[i].Type == PlayerInfo.Param.Money)
            {
                coins += (int)prices[i].Value;
            }
            else if (prices[i].Type == PlayerInfo.Param.PremiumMoney)
            {
                premiumCurrency += (int)prices[i].Value;
            }
        }

        // With show false the window is deactivated and the sequence built above is never played.
        if (!show)
        {
            gameObject.SetActive(false);
            return;
        }

        // Reward 0 is the failure case: the fail text replaces the reward panel, and the fail
        // animation and sound fire 2 s after the sequence starts.
        if (reward == 0)
        {
            leagueRewards.SetActive(false);
            leagueFailText.SetActive(true);

            
            showSequence.Append(DOVirtual.DelayedCall(2f, () =>
            {
                animation.Play("LeagueRewardShowFail");
                Dordevel.SoundManager.Play("league_defeat");
            }));

            windowHead.sprite = headLose;
        }
        else
        {
            windowHead.sprite = headWon;
            leagueRewards.SetActive(true);
            leagueFailText.SetActive(false);

            crystalIcon.localScale = Vector3.zero;

            // Timeline for the example above: a 1 s wait, the coin icon scales in over 0.3 s, the
            // coin text counts from 0 to 100 over 0.5 s, then the same two steps run for crystals;
            // a currency that totals 0 is hidden and adds no time.
            showSequence.AppendInterval(1f);
            if (coins > 0)
            {
                coinIcon.localScale = Vector3.zero;
                coinIcon.gameObject.SetActive(true);
                coinText.text = "0";

                showSequence.Append(coinIcon.DOScale(1f, 0.3f));
                showSequence.Append(DOVirtual.Float(0f, coins, 0.5f, (num) =>
                {
                    coinText.text = num.ToString("F0");
                }));
            }
            else
            {
                coinIcon.gameObject.SetActive(false);
            }

            if (premiumCurrency > 0)
            {
                crystalIcon.localScale = Vector3.zero;
                crystalIcon.gameObject.SetActive(true);
                crystalText.text = "0";

                showSequence.Append(crystalIcon.DOScale(1f, 0.3f));
                showSequence.Append(DOVirtual.Float(0f, premiumCurrency, 0.5f, (num) =>
                {
                    crystalText.text = num.ToString("F0");
                }));
            }
            else
            {
                crystalIcon.gameObject.SetActive(false);
            }

            // Reward 2 adds the level-up animation and sound 0.5 s after the counters finish.
            if (reward == 2)
            {
                showSequence.Append(DOVirtual.DelayedCall(0.5f, () =>
                {
                    animation.Play("LeagueRewardShowUp");
                    Dordevel.SoundManager.Play("level_up_window");
                }));
            }
        }
        if (animator != null)
        {
            // Defers playback until the animator reports the window shown.
            animator.OnShow = () =>
            {
                showSequence.Play();
            };
            animator.Show();
        }
        else
        {
            gameObject.SetActive(true);
            showSequence.Play();
        }
    }

    public void Hide()
    {
        // Killing the sequence stops pending counters and delayed animation calls from running
        // after the window closes.
        if (showSequence != null)
        {
            showSequence.Kill();
        }

        if (animator != null)
        {
            animator.Hide();
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
