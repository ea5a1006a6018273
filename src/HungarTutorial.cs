using System.Linq;
using Dordevel;
using Dordevel.UI;

/// <summary>
/// The new player's path in the garage, on the step kept in the save: below 7 the training ground
/// (PolygonTutorial) is still to be done, 7 the first upgrade (the tower), 8 and 10 the way to the first two
/// battles, 9 and 11 those battles (set as they start) and, back in the garage, the next tank's card after the
/// first and the closing note after the second; from 13 the normal game. The hints are the overlays of Container.
/// </summary>
public class HungarTutorial : TutorialController
{
    public enum TutorialState { None, TechnoWindow }
    public static HungarTutorial instantiate;
    public static bool isActive;
    public static TutorialState State;
    public HungarTutorialContainer Container;

    int _entryStep;

    /// <summary>The garage tutorial's step, kept in the save (0 for a new player).</summary>
    public static int GetStep() { return SavePrefs.GetInt("HungarTutorial", 0); }

    public override void Init()
    {
        TutorialName = "HungarTutorial";
        instantiate = this;
        _step = GetStep();
        _entryStep = _step;
        ScreenController.CurrentScreenChanged.AddListener(OnScreenChanged);
        Action();
    }

    /// <summary>
    /// Saves the step and shows its hints; while the garage's entry has a level-up to show, they wait for
    /// CheckActiveOnLevelUp.
    /// </summary>
    public override void Action()
    {
        SavePrefs.SetInt(TutorialName, _step);
        Active = isActive = _step < 13;
        State = Active && _step == 7 ? TutorialState.TechnoWindow : TutorialState.None;
        Container.Init();
        if (!Active || PlayerInfo.Get(PlayerInfo.Param.Experience) >= Constants.ExpToLevel(StaticData.PlayerParams.Level + 1))
            return;
        SendAnalitic();
        switch (_step)
        {
            case 7:
                Container.TutorialMessage.Show(Localizator.s("tutorial_upgrade"));
                break;
            case 9:
                // Back from a tutorial battle (when set, a battle starts).
                if (_step == _entryStep)
                {
                    Container.QuadWave.Show();
                    Container.TutorialGetTank.Show();
                }
                return;
            case 11:
            case 12:
                if (_step == _entryStep)
                {
                    Container.TutorialMessage.OnHide = () => { Container.TutorialMessage.OnHide = null; Step = 13; };
                    Container.TutorialMessage.Show(Localizator.s("tutorial_done"));
                }
                return;
            default:
                // On the way to a battle (the training ground below 7), from the bottom bar.
                var screen = ScreenController.GetCurrentScreen();
                if (screen != null && !(screen is HungarBottomBar))
                    ScreenController.Show<HungarBottomBar>();
                Container.TutorialMessage.Show(Localizator.s("tutorial_battle"));
                break;
        }
        OnScreenChanged(ScreenController.GetCurrentScreen());
    }

    /// <summary>
    /// The level-up windows of the garage's entry are closed.
    /// </summary>
    public void CheckActiveOnLevelUp()
    {
        Action();
    }

    // The hand points at the bottom bar's button to press; in the upgrades the line marks the tower's row.
    void OnScreenChanged(IScreen screen)
    {
        if (!Active || _step == 9 || _step >= 11)
            return;
        if (screen is HungarBottomBar)
            Container.Hand.Show();
        else
            Container.Hand.InstantHide();
        Container.LineWave.SetActive(_step == 7 && screen is TechnoWindow);
    }

    // The first upgrade is done once the tower is raised and the popup telling so is closed.
    void Update()
    {
        if (Active && _step == 7 && StaticData.Technologies[StaticData.PlayerParams.TankID][TechnologiesList.Instance.Technologies.First(t => t.TechnoType == Technology.Type.Tower).ID] > 0
            && (TechnoInfo.TechnoWindow == null || !TechnoInfo.TechnoWindow.EquipedPopup.gameObject.activeInHierarchy))
            Step = 8;
    }

    void OnDestroy()
    {
        instantiate = null;
        isActive = false;
    }
}
