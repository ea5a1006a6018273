/*
 * Shows a single shared modal message box with one or two buttons. On first use, the static Show
 * overloads find the window in the scene or instantiate it from the "Prefab/PopupWindow" resource.
 * ShowWindow then fills the texts, rewires both buttons and displays the window. OnDestroy clears
 * the shared reference, so the next Show builds a fresh one.
 */
using Dordevel;
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.UI;

public class PopupWindow : BasePopup
{

    static PopupWindow instance = null;

    public Text HeadText;
    public Text Message;

    public AnimatedButton ConfirmButton;
    public AnimatedButton RejectButton;

    public Text ConfirmButtonText;
    public Text RejectButtonText;

    public bool isActive { get; private set; }

    static void GenerateWindow()
    {

        instance = FindObjectOfType<PopupWindow>();

        if(instance==null){
            var Prefab = Instantiate(Resources.Load("Prefab/PopupWindow") as GameObject);
            instance = Prefab.GetComponent<PopupWindow>();
        }
        
        instance.Init();
    }

    public static void HideStatic()
    {
        if (instance != null) {
            instance.Hide();
        }
    }

    public void Init() {
        Init(false);
    }

    public override void Show()
    {
        base.Show();
        isActive = true;
    }

    public void Hide()
    {
        base.Hide(null);
        isActive = false;
    }

    /// <summary>
    /// Shows one button by default; empty label texts select the localized ok and cancel strings in
    /// upper case.
    /// </summary>
    public static void Show(string title, string message,int buttons = 1,UnityAction confirmAction = null, UnityAction rejectAction = null)
    {
        if (instance == null)
            GenerateWindow();

        instance.ShowWindow(title, message, buttons, confirmAction, string.Empty, rejectAction, string.Empty);
    }

    public static void Show(string title, string message, string confirmText, string rejectText,int buttons = 1, UnityAction confirmAction = null, UnityAction rejectAction = null)
    {
        if (instance == null)
            GenerateWindow();

        instance.ShowWindow(title, message, buttons, confirmAction, confirmText, rejectAction, rejectText);
    }

    void ShowWindow(string title, string message,int buttons,UnityAction confirmAction, string confirmText, UnityAction rejectAction, string rejectText)
    {
        HeadText.text = title;
        Message.text = message;
        // The reject button is visible only when buttons is greater than 1.
        RejectButton.gameObject.SetActive(buttons>1);
        // Clearing first keeps repeated calls from stacking handlers on the reused buttons.
        ConfirmButton.OnClick.RemoveAllListeners();
        RejectButton.OnClick.RemoveAllListeners();

        // A missing action falls back to Hide; when an action is given, the window stays open
        // unless that action closes it.
        ConfirmButton.OnClick.AddListener((confirmAction == null) ? Hide : confirmAction);
        RejectButton.OnClick.AddListener((rejectAction == null) ? Hide : rejectAction);

        // Only string.Empty picks the default label; null is assigned as is.
        ConfirmButtonText.text = (confirmText == string.Empty)? Localizator.s("ok").ToUpper(): confirmText;
        RejectButtonText.text = (rejectText == string.Empty) ? Localizator.s("cancel").ToUpper() : rejectText;
        this.Show();
        // Click sounds are added after the chosen action, so every click plays them.
        ConfirmButton.OnClick.AddListener(SoundManager.PlayClick);
        RejectButton.OnClick.AddListener(SoundManager.PlayClick);
        SoundManager.Play("WarningWindowShow", false);
    }

    void OnDestroy() {
        instance = null;
    }
}
