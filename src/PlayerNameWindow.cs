using Dordevel.UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Name and country entry. The country starts from the device language when none is set; the flag button
/// opens the flag list. Confirm refuses an empty name, else saves name and country and sends them to the
/// server (from tutorial step 13, as the garage does).
/// </summary>
public class PlayerNameWindow : AbstractScreen
{
    public InputField NameInput;
    public Image Flag;
    public FlagsMenu FlagsMenu;

    public override void Show(object[] args = null)
    {
        if (string.IsNullOrEmpty(StaticData.PlayerParams.Region))
            StaticData.PlayerParams.Region = CountryFlagsList.GetCountryByLang(Application.systemLanguage);
        NameInput.text = StaticData.PlayerParams.Name;
        RefreshFlag();
        base.Show(args);
    }

    public void RefreshFlag()
    {
        Flag.sprite = CountryFlagsList.GetFlag(StaticData.PlayerParams.Region);
    }

    public void ShowFlags()
    {
        FlagsMenu.Show(this);
    }

    public void Confirm()
    {
        string name = NameInput.text.Trim();
        if (name.Length == 0)
        {
            PopupWindow.Show(Localizator.s("name_empty"), Localizator.s("name_empty_message"), 1);
            return;
        }

        StaticData.PlayerParams.Name = name;
        StaticData.Save();
        if (HungarTutorial.GetStep() >= 13)
            DataBaseManager.SendPlayerInfo();
        ScreenController.Show<HungarTopBar>();

        // Opened as the first screen (no name yet) there is nothing to go back to: the garage opens.
        ScreenController.GoBack();
        if (ScreenController.GetCurrentScreen() == (IScreen)this)
            ScreenController.Init<HungarBottomBar>(null);
    }
}
