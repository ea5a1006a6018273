using Dordevel.UI;

/// <summary>
/// The garage's home screen: the main buttons at the bottom. It starts the screen history when the garage
/// opens, so the top bar shows no back button here.
/// </summary>
public class HungarBottomBar : AbstractScreen
{
    void Awake()
    {
        if (ScreenController.GetCurrentScreen() == null)
            ScreenController.Init<HungarBottomBar>(null);
    }

    public void Missions()
    {
        ScreenController.Show<MissionChooseWindow>();
    }

    public void Upgrades()
    {
        ScreenController.Show<TechnoWindow>();
    }
}
