/*
 * Offers to pay a price with premium currency instead. A static Show finds or instantiates the
 * single window, and Init resets it to transparent and inactive. ShowWindow stores the price and
 * callbacks, displays the converted cost and fades the window in. Buy recomputes that cost,
 * deducts it if the player can afford it, runs the matching callback and fades the window out.
 */
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine;

public class MoneyExchangeWindow : MonoBehaviour
{
    public Text HeadText;
    public Text Message;
    public Button ConfirmButton;
    public Text ConfirmButtonText;

    public Text PriceText;
    public Text PriceQuest;
    public Image PriceIcon;

    public bool isActive { get; private set; }

    private Tween _showTween;

    public System.Action OnShow;
    public System.Action OnHide;

    private static MoneyExchangeWindow instance = null;
    private CanvasGroup _canvasGroup;
    private Price _price;
    private System.Action _onBuy;
    private System.Action _onNotEnoughMoney;

    private static void GenerateWindow()
    {
        instance = FindObjectOfType<MoneyExchangeWindow>();

        if (instance == null)
        {
            GameObject prefab = Instantiate(Resources.Load("Prefab/MoneyExchangeWindow") as GameObject);
            instance = prefab.GetComponent<MoneyExchangeWindow>();
        }

        // Init runs on every lookup, so a window found in the scene is also forced hidden before
        // it is shown.
        instance.Init();
    }

    public static void HideStatic()
    {
        if (instance != null)
        {
            instance.Hide();
        }
    }

    public void Init()
    {
        _canvasGroup = GetComponent<CanvasGroup>();
        if (_canvasGroup == null)
        {
            _canvasGroup = gameObject.AddComponent<CanvasGroup>();
        }

        isActive = false;

        _canvasGroup.alpha = 0;

        gameObject.SetActive(false);
    }

    public void Show()
    {
        gameObject.SetActive(true);

        if (_showTween != null)
        {
            _showTween.Kill();
        }

        // OnShow fires only after the 0.3 s fade completes; killing the old tween first keeps a
        // running hide from deactivating the window.
        _showTween = _canvasGroup.DOFade(1, 0.3f).SetUpdate(true).OnComplete(() =>
        {
            if (this.OnShow != null)
            {
                this.OnShow();
            }
        });
        isActive = true;
    }

    public void Hide()
    {
        if (_showTween != null)
        {
            _showTween.Kill();
        }

        _showTween = _canvasGroup.DOFade(0, 0.3f).SetUpdate(true).OnComplete(() =>
        {
            if (this.OnHide != null)
            {
                this.OnHide();
            }

            gameObject.SetActive(false);
        });
        isActive = false;
    }

    public static void Show(string title, string message, Price price, System.Action onBuy, System.Action onNotEnoughMoney = null)
    {
        if (instance == null)
        {
            GenerateWindow();
        }

        instance.ShowWindow(title, message, price, onBuy, onNotEnoughMoney);
    }

    public static void Show(Price price, System.Action onBuy, System.Action onNotEnoughMoney = null)
    {
        if (instance == null)
        {
            GenerateWindow();
        }

        // This overload supplies the default localized title and message.
        instance.ShowWindow(Localizator.s("no_money_message"), Localizator.s("BuyFor"), price, onBuy, onNotEnoughMoney);
    }

    private void ShowWindow(string title, string message, Price price, System.Action onBuy, System.Action onNotEnoughMoney)
    {
        _price = price;
        _onBuy = onBuy;
        _onNotEnoughMoney = onNotEnoughMoney;

        HeadText.text = title;
        Message.text = message;

        // The cost is the price value times MONEY_EXCHANGE_KOEF, truncated to int, and a result of
        // 0 is raised to 1 so a small price is never free. Buy repeats this formula, so the two
        // must stay identical or the shown price and the charge will differ.
        int goldCost = (int)(_price.Value * Constants.MONEY_EXCHANGE_KOEF);
        if (goldCost < 1)
        {
            goldCost++;
        }
        PriceText.text = goldCost.ToString();

        Show();
    }

    public void Buy()
    {
        int goldCost = (int)(_price.Value * Constants.MONEY_EXCHANGE_KOEF);
        if (goldCost < 1)
        {
            goldCost++;
        }

        // On success the cost is deducted before onBuy runs; on failure nothing is deducted, and
        // the caller's handler, or a default popup, runs instead.
        if (PlayerInfo.Check(PlayerInfo.Param.PremiumMoney, goldCost))
        {
            PlayerInfo.Add(PlayerInfo.Param.PremiumMoney, -goldCost);
            if (_onBuy != null)
            {
                _onBuy();
            }
            Hide();
        }
        else
        {
            if (_onNotEnoughMoney != null)
            {
                _onNotEnoughMoney();
            }
            else
            {
                PopupWindow.Show(Localizator.s("no_gold"), Localizator.s("no_gold_message"), 1, null);
            }

            Hide();
        }
    }

    private void OnDestroy()
    {
        // Clears the static reference so the next Show looks up or instantiates a new window.
        instance = null;
    }
}
