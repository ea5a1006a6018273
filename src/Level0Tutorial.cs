/*
 * Shows or hides guide arrows for a level tutorial. Init sets them to the base Active flag and
 * publishes the instance only when the tutorial is active. Action shows them on step 0; on step 1
 * it hides them, stores the tutorial as done and turns it off.
 */
using UnityEngine;
using Dordevel;

public class Level0Tutorial : TutorialController
{
    public static Level0Tutorial instantiate;
    public static bool isActive {get; private set;}

    public GameObject[] Arrows;

    public override void Init()
    {
        base.Init();
        for (int i = 0; i < Arrows.Length; i++)
        {
            Arrows[i].SetActive(Active);
        }
        isActive = Active;
        if (!Active)
            return;
        
        instantiate = this;
    }

    public override void Action()
    {
        SendAnalitic();

        switch (_step)
        {
            case 0:
                for (int i = 0; i < Arrows.Length; i++)
                {
                    Arrows[i].SetActive(true);
                }
                break;
            case 1:
                for (int i = 0; i < Arrows.Length; i++)
                {
                    Arrows[i].SetActive(false);
                }
                SavePrefs.SetInt(TutorialName, 1);

                Level0Tutorial.isActive = false;
                Active = false;
                break;
        }
    }
}
