/*
 * Shows one shared popup that describes gold, silver, a free chest or a battle chest. Each
 * ShowXStatic call finds or builds the single instance. The matching instance method then clears
 * every optional part with DisableAll, fills in its own icon, texts and panels, and calls Show.
 * Show and Hide run a parallel 0.3 second fade and scale tween on the CanvasGroup and Window, and
 * Hide deactivates the object once its tween ends.
 */
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine.UI;
using UnityEngine;

public class InfoWindow : MonoBehaviour
{
    /// <summary>
    /// Used by the static entry points; set in Awake or GenerateWindow and cleared in OnDestroy so
    /// the next static call looks the window up again.
    /// </summary>
    private static InfoWindow _instance = null;

    public Transform Window;

    public Image GoldIcon;
    public Image SilverIcon;
    public Image FreeChestIcon;
    public Image BattleChestIcon;

    public Text Name;
    public Text Description;

    public GameObject Money;
    public GameObject FreeChest;
    public GameObject BattleChest;

    public GameObject SilverMoney;
    public GameObject GoldMoney;

    public Text MedalHave;

    /// <summary>
    /// Changes as soon as Show or Hide is called, not when the tween finishes.
    /// </summary>
    public bool isActive { get; private set; }

    private Sequence _showSequence;
    private CanvasGroup _canvasGroup;

    private void Awake()
    {
        // Awake runs when the object wakes up; Hide here starts the window fading out before any
        // Show, so the canvas group is added first.
        _instance = this;

        if (_canvasGroup == null)
            _canvasGroup = gameObject.AddComponent<CanvasGroup>();

        Hide();
    }


    #region GOLD
    public static void ShowGoldStatic()
    {
        if (_instance == null)
        {
            GenerateWindow();
        }

        _instance.ShowGold();
    }

    public void ShowGold()
    {
        DisableAll();

        GoldIcon.gameObject.SetActive(true);
        Name.text = Localizator.s("GoldMoney");
        Description.text = Localizator.s("PremiumMoney");
        Description.gameObject.SetActive(true);

        Money.SetActive(true);
        GoldMoney.SetActive(true);

        Show();
    }
    #endregion

    #region SILVER
    public static void ShowSilverStatic()
    {
        if (_instance == null)
        {
            GenerateWindow();
        }

        _instance.ShowSilver();
    }

    public void ShowSilver()
    {
        DisableAll();

        SilverIcon.gameObject.SetActive(true);
        Name.text = Localizator.s("SilverMoney");
        Description.text = Localizator.s("IngameMoney");
        Description.gameObject.SetActive(true);
        
        Money.SetActive(true);
        SilverMoney.SetActive(true);

        Show();
    }
    #endregion

    #region FREE_CHEST
    public static void ShowFreeChestStatic()
    {
        if (_instance == null)
        {
            GenerateWindow();
        }

        _instance.ShowFreeChest();
    }

    public void ShowFreeChest()
    {
        DisableAll();

        FreeChestIcon.gameObject.SetActive(true);
        // The chest variants leave Description hidden, because DisableAll turned it off and they
        // do not turn it back on.
        Name.text = Localizator.s("FreeCase");

        FreeChest.SetActive(true);

        Show();
    }
    #endregion

    #region BATTLE_CHEST

    public static void ShowBattleChestStatic()
    {
        if (_instance == null)
        {
            GenerateWindow();
        }

        _instance.ShowBattleChest();
    }

    public void ShowBattleChest()
    {
        DisableAll();

        BattleChestIcon.gameObject.SetActive(true);
        Name.text = Localizator.s("BattleCase");

        BattleChest.SetActive(true);
        // Joins the localized prefix, the player's DeathmatchToken count, a slash and the
        // BATTLE_CASE_MEDALS constant.
        MedalHave.text = Localizator.s("youhave") + " " + PlayerInfo.Get(PlayerInfo.Param.DeathmatchToken) + "/" + Constants.BATTLE_CASE_MEDALS;

        Show();
    }

    #endregion

    /// <summary>
    /// Resets every optional icon and panel so each variant starts from the same blank state and
    /// ends up showing only its own parts.
    /// </summary>
    private void DisableAll()
    {
        GoldIcon.gameObject.SetActive(false);
        SilverIcon.gameObject.SetActive(false);
        FreeChestIcon.gameObject.SetActive(false);
        BattleChestIcon.gameObject.SetActive(false);
        Description.gameObject.SetActive(false);

        Money.SetActive(false);
        BattleChest.SetActive(false);
        FreeChest.SetActive(false);
        GoldMoney.SetActive(false);
        SilverMoney.SetActive(false);
    }

    private static void GenerateWindow()
    {
        // Prefers an InfoWindow already in the scene; otherwise it loads the prefab from Resources
        // and searches its children, including inactive ones.
        _instance = FindObjectOfType<InfoWindow>();

        if (_instance == null)
        {
            GameObject prefab = Instantiate(Resources.Load("Prefab/InfoWindow") as GameObject);
            _instance = prefab.GetComponentInChildren<InfoWindow>(true);
        }

        if (_instance._canvasGroup == null)
        {
            _instance._canvasGroup = _instance.gameObject.AddComponent<CanvasGroup>();
        }

        // Starting from transparent and zero scale makes the next Show tween fade and grow the
        // window in from nothing.
        _instance._canvasGroup.alpha = 0;
        _instance.Window.localScale = Vector3.zero;
    }

    public void Show()
    {
        gameObject.SetActive(true);

        // Killing the previous sequence stops a running Hide from firing its OnComplete and
        // deactivating the window after this Show.
        if (_showSequence != null)
        {
            _showSequence.Kill();
        }

        _showSequence = DOTween.Sequence();

        _showSequence.Append(_canvasGroup.DOFade(1, 0.3f));
        _showSequence.Join(Window.DOScale(1, .3f));

        // Independent update lets the tween run while Time.timeScale is zero.
        _showSequence.SetUpdate(true);
        _showSequence.Play();

        isActive = true;
    }

    public void Hide()
    {
        if (_showSequence != null)
        {
            _showSequence.Kill();
        }

        _showSequence = DOTween.Sequence();
        _showSequence.Append(_canvasGroup.DOFade(0, 0.3f));
        _showSequence.Join(Window.DOScale(0, 0.3f));
        // Deactivation waits for the tween so the fade and shrink stay visible; Show reactivates
        // the object before tweening.
        _showSequence.OnComplete(() =>
        {
            gameObject.SetActive(false);
        });
        _showSequence.SetUpdate(true);
        _showSequence.Play();

        isActive = false;
    }

    private void OnDestroy()
    {
        _instance = null;
    }
}
