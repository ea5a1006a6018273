using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The garage tutorial's tank card: the next tank to get (the first of TankParamsList not bought) with its
/// level and price, and the arrows of the tank stand. Its button moves the garage tutorial on.
/// </summary>
public class TutorialGetTank : MonoBehaviour
{
    public Text Name;
    public Image Icon;
    public Text Requirement;
    public Text Price;
    public Level0Tutorial Arrows;

    public void Init()
    {
        gameObject.SetActive(false);
    }

    public void Show()
    {
        var tank = TankParamsList.Instant.TankParams.FirstOrDefault(t => !StaticData.BoughtTanks.Contains(t.ID));
        if (tank == null)
        {
            Close();
            return;
        }
        Name.text = Localizator.s(tank.Name);
        Icon.sprite = tank.Icon;
        Requirement.text = Localizator.s("Lv") + ". " + tank.Requirements.Value;
        Price.text = ((int)tank.Price.Value).ToString();
        gameObject.SetActive(true);
        Arrows.Init();
        if (Arrows.Active)
            Arrows.StartTutorial();
    }

    // The card's button.
    public void Close()
    {
        gameObject.SetActive(false);
        if (Level0Tutorial.isActive)
            Arrows.Step = 1;
        HungarTutorial.instantiate.Step++;
    }
}
