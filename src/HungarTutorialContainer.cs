/*
 * Prepares the tutorial pieces for later use: it initializes the message, hand and QuadWave
 * elements and hides them instantly, deactivates LineWave and initializes TutorialGetTank.
 */
using UnityEngine;
using UnityEngine.UI;


public class HungarTutorialContainer : MonoBehaviour
{
    public TutorialMessage TutorialMessage;
    public TutorialMessage Hand;
    public TutorialMessage QuadWave;
    public GameObject LineWave;
    public TutorialGetTank TutorialGetTank;

    public void Init()
    {
        TutorialMessage.Init(false);
        TutorialMessage.InstantHide();
        Hand.Init(false);
        Hand.InstantHide();
        QuadWave.Init(false);
        QuadWave.InstantHide();
        LineWave.SetActive(false);
        TutorialGetTank.Init();
    }
}
