/*
 * Runs a scripted tutorial level as a step machine over the private _step counter, from 0 to 7.
 * Action sets up the UI, waypoints and target tanks for the current step. FixedUpdate, RotateHead,
 * OnTargetDestroy and the message OnHide callbacks watch for the player finishing that step and
 * assign Step to move on. Steps 1 to 3 lead the player through three waypoints, step 5 asks for
 * two tank kills, step 6 asks for two kills made with sniper shots, and step 7 ends the mission.
 * Init must run before StartTutorial, and when the saved step is already 7 or more it only sets
 * isActive.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Dordevel;

public class PolygonTutorial : TutorialController
{
    /// <summary>
    /// Static handle, set only at the end of Init for an active tutorial and cleared in OnDestroy,
    /// so it stays null when the tutorial is skipped.
    /// </summary>
    public static PolygonTutorial instantiate;
    public WorldController WorldController;
    /// <summary>
    /// Copy of Active that other code can read without a reference; Init sets it and OnDestroy
    /// resets it to false.
    /// </summary>
    public static bool isActive { get; private set; }
    public TutorialMessage BaseControlMessage;

    public TutorialMessage MoveMessage;
    public TutorialMessage NotePanel;
    public TutorialMessage EllipseButtonWave;
    public TutorialMessage EllipseSmallButtonWave;
    public TutorialMessage SniperButtonMessage;
    public TutorialMessage NoteMessage;

    /// <summary>
    /// Only one waypoint marker is shown at a time, during steps 1 to 3, and each is hidden once
    /// the player reaches it.
    /// </summary>
    public RadarImpulse FirstWaypoint; 
    public RadarImpulse SecondWaypoint;  
    public RadarImpulse ThirdWaypoint;

    public TutorialGraphicsOptimize GraphicsOptimize;
    public TutorialControlElement ControlElementMessage;

    /// <summary>
    /// The two target tanks are respawned and locked in place for step 5, then moved to the sniper
    /// positions for step 6.
    /// </summary>
    public TankDuelist TargetDuelist0;
    public TankDuelist TargetDuelist1;

    public Transform SniperPosition0;
    public Transform SniperPosition1;

    public GameObject Border0;
    public GameObject Border1;

    public GameObject MoveAnimation;
    
    public TutorialMessage MissionCompete;
    
    public PolygonTutorialTargetArrow TargetArrow;

    private Tween _messageTween;
    private Sequence _radarTween;

    /// <summary>
    /// Head rotation summed by RotateHead while in step 1.
    /// </summary>
    private float _tankHeadRotation;
    private float _hideTimer;
    /// <summary>
    /// Kills made with sniper shots in step 6; reset when step 6 starts.
    /// </summary>
    private int _sniperKills;

    public override void Init()
    {
        base.Init();

        // A saved step of 7 or more turns the tutorial off; 7 is also the value that step 7 stores
        // under the HungarTutorial key.
        int tutorialStep = HungarTutorial.GetStep();
        // The run always begins at step 0, whatever step was saved.
        _step = 0;

        if (tutorialStep >= 7)
        {
            Active = false;
        }

        isActive = Active;
        // An inactive tutorial stops here, so its messages are not set up and instantiate is not
        // assigned.
        if (!Active)
        {
            return;
        }

        // Every overlay starts hidden without animation, so only the messages Action chooses
        // appear.
        GraphicsOptimize.Init();
        GraphicsOptimize.InstantHide();

        ControlElementMessage.Init(false);
        ControlElementMessage.InstantHide();
        
        MoveMessage.Init(false);
        MoveMessage.InstantHide();
        
        MissionCompete.Init(false);
        MissionCompete.InstantHide();

        NotePanel.Init(false);
        NotePanel.InstantHide();

        NoteMessage.Init(false);
        NoteMessage.InstantHide();

        EllipseButtonWave.Init(false);
        EllipseButtonWave.InstantHide();

        EllipseSmallButtonWave.Init(false);
        EllipseSmallButtonWave.InstantHide();

        SniperButtonMessage.Init(false);
        SniperButtonMessage.InstantHide();

        TargetArrow.Hide();

        // Assigned last, so other code only sees a tutorial that is fully set up.
        instantiate = this;
    }

    /// <summary>
    /// Hides the three waypoints until their step comes and removes the top panel and pause button
    /// for the whole tutorial. It then runs Action for the current step, which Init left at 0.
    /// </summary>
    public override void StartTutorial()
    {
        FirstWaypoint.Init();
        FirstWaypoint.gameObject.SetActive(false);
        SecondWaypoint.Init();
        SecondWaypoint.gameObject.SetActive(false);
        ThirdWaypoint.Init();
        ThirdWaypoint.gameObject.SetActive(false);
        
        WorldController.FightUi.TopPanel.Hide();
        WorldController.FightUi.PauseButton.gameObject.SetActive(false);  
        
        Action();
    }

    /// <summary>
    /// Does the entry work for the step in _step and does not wait. Progress comes from the checks
    /// in FixedUpdate, RotateHead and OnTargetDestroy, or from the OnHide callbacks set here.
    /// </summary>
    public override void Action()
    {
        SendAnalitic();

        if (_messageTween != null)
        {
            _messageTween.Kill();
        }
            
        switch (_step)
        {
            case (0):
                // The weapon and binoculars buttons are hidden in step 0 and come back in steps 5
                // and 6, where they are first needed.
                WorldController.FightUi.MachinegunShot.gameObject.SetActive(false);
                WorldController.FightUi.SpecialShot.gameObject.SetActive(false);
                WorldController.FightUi.BinocularsButton.gameObject.SetActive(false);
                
                BaseControlMessage.Show();
                // The callback clears itself, so a later hide of the same message cannot move the
                // step again.
                BaseControlMessage.OnHide = () => { Step = 1; BaseControlMessage.OnHide = null; };
                Amplitude.Instance.logEvent("tutorial_start");
                // One second after the tutorial starts, the FirstLaunchGraphic_fail preference is
                // reset to 0.
                DOVirtual.DelayedCall(1, () => SavePrefs.SetInt("FirstLaunchGraphic_fail", 0));
                
                break;
            case (1):
                // The counter tracks waypoints reached: "0/3" here, "1/3" and "2/3" in the next
                // two steps, and "3/3" in step 4.
                FirstWaypoint.ShowImpulse(FirstWaypoint.transform.position, -1);
                TargetArrow.Show(new [] {FirstWaypoint.transform});
                NotePanel.Show(Localizator.s("PilygonTutorial_message3"), "0/3");
                NoteMessage.Show(Localizator.s("reach_point"), String.Empty, 2);
                Amplitude.Instance.logEvent("tutorial_joystick");
                break;
            
            case (2):
                NotePanel.Show(Localizator.s("PilygonTutorial_message3"), "1/3");
                SecondWaypoint.ShowImpulse(SecondWaypoint.transform.position, -1);
                TargetArrow.Show(new [] {SecondWaypoint.transform});
                // Each waypoint step hides the previous marker and points the arrow only at the
                // next one.
                FirstWaypoint.gameObject.SetActive(false);
                Amplitude.Instance.logEvent("tutorial_c_point", new Dictionary<string, object>(){{"num", 1}});
                break;
            
            case (3):
                NotePanel.Show(Localizator.s("PilygonTutorial_message3"), "2/3");
                Amplitude.Instance.logEvent("tutorial_c_point", new Dictionary<string, object>(){{"num", 2}});
                ThirdWaypoint.ShowImpulse(ThirdWaypoint.transform.position, -1);
                SecondWaypoint.gameObject.SetActive(false);
                TargetArrow.Show(new [] {ThirdWaypoint.transform});
                break;
            
            case (4):
                TargetArrow.Hide();
                NotePanel.Show(Localizator.s("PilygonTutorial_message3"), "3/3");
                NoteMessage.Show(Localizator.s("good_job"), String.Empty, 2);
                Amplitude.Instance.logEvent("tutorial_c_point", new Dictionary<string, object>(){{"num", 3}});
                ThirdWaypoint.gameObject.SetActive(false);
                // The panel closes after one second, and its OnHide callback then assigns step 5.
                DOVirtual.DelayedCall(1, NotePanel.Hide);
                NotePanel.OnHide = () => { Step = 5; NotePanel.OnHide = null; };
                break;
            
            case (5):
                WorldController.FightUi.MachinegunShot.gameObject.SetActive(true);
                WorldController.FightUi.SpecialShot.gameObject.SetActive(true);
                
                // ReInit and LockMind with Stay restore both target tanks and lock them to the
                // Stay behavior, so the arrow points at fixed targets.
                TargetDuelist0.ReInit();
                TargetDuelist0.LockMind(TankDuelist.DuelistBehavior.Stay, true);
                TargetDuelist1.ReInit();
                TargetDuelist1.LockMind(TankDuelist.DuelistBehavior.Stay, true);
                TargetArrow.Show(new []{TargetDuelist0.transform, TargetDuelist1.transform});
                NotePanel.Show(Localizator.s("PilygonTutorial_message5"), "0/2");
                NoteMessage.Show(Localizator.s("PilygonTutorial_message5"), String.Empty, 2);
                Amplitude.Instance.logEvent("tutorial_tank_swipe");
                break;
            
            case (6):
                WorldController.FightUi.BinocularsButton.gameObject.SetActive(true);
                // Reset here so that kills from step 5 do not count toward the two sniper kills.
                _sniperKills = 0;
                EllipseButtonWave.gameObject.SetActive(false);
                
                TargetDuelist0.ReInit();
                TargetDuelist0.LockMind(TankDuelist.DuelistBehavior.Stay, true);
                // Each tank is moved onto its sniper position, taking its rotation as well as its
                // position.
                TargetDuelist0.transform.position = SniperPosition0.transform.position;
                TargetDuelist0.transform.eulerAngles = SniperPosition0.transform.eulerAngles;
                TargetDuelist1.ReInit();
                TargetDuelist1.LockMind(TankDuelist.DuelistBehavior.Stay, true);
                TargetDuelist1.transform.position = SniperPosition1.transform.position;
                TargetDuelist1.transform.eulerAngles = SniperPosition1.transform.eulerAngles;
                TargetArrow.Show(new []{TargetDuelist0.transform, TargetDuelist1.transform});
                Amplitude.Instance.logEvent("tutorial_aim");
                // The small wave is laid over the binoculars button; FixedUpdate hides it once
                // zoom is active.
                ShowWaveAnitation(EllipseSmallButtonWave, WorldController.FightUi.BinocularsButton.gameObject); 
                
                NotePanel.Show(Localizator.s("PilygonTutorial_message10"), "0/2");
                NoteMessage.Show(Localizator.s("PilygonTutorial_message10"), String.Empty, 2);
                break;   
            
            case (7):
                TargetArrow.Hide();
                EllipseButtonWave.gameObject.SetActive(false);
                MissionCompete.Show(Localizator.s("mission_complete").ToUpper());
                // The completion message shows for five seconds before
                // GameController.instance.Hungar is called. The fight UI is hidden at once,
                // experience is set to 0, and 7 is stored under HungarTutorial.
                DOVirtual.DelayedCall(5, () => { GameController.instance.Hungar();});
                WorldController.FightUi.Hide();
                PlayerInfo.Set(PlayerInfo.Param.Experience, 0);
                SavePrefs.SetInt("HungarTutorial", 7);
                break;         
        }
    }
    
    /// <summary>
    /// Lays a message over a UI element by copying the element's size, pivot and anchored position
    /// onto the message's RectTransform, then shows it. Both objects need a RectTransform. A null
    /// or empty messageText calls the parameterless Show; any other text is passed on.
    /// </summary>
    public static void ShowWaveAnitation(TutorialMessage message, GameObject canvasTarget, string messageText = "")
    {
        var targetRect = canvasTarget.GetComponent<RectTransform>();
        RectTransform messageRect = message.GetComponent<RectTransform>();
        messageRect.sizeDelta = targetRect.sizeDelta;
        messageRect.pivot = targetRect.pivot;
        messageRect.anchoredPosition = targetRect.anchoredPosition;

        if (string.IsNullOrEmpty(messageText))
            message.Show();
        else
            message.Show(messageText);
    }

    /// <summary>
    /// Checks the player's progress every physics tick for the steps that end on a position or a UI
    /// state rather than on an event.
    /// </summary>
    private void FixedUpdate()
    {
        switch (_step)
        {
            case (1):
                // A waypoint counts as reached when the player is closer than 5 units in 3D. For
                // example, a player 4 units away moves to step 2, while one at exactly 5 does not.
                if ((WorldController.PlayerMachine.position - FirstWaypoint.transform.position).magnitude < 5)
                {
                    Step = 2;
                }
                break;
            case (2):
                if ((WorldController.PlayerMachine.position - SecondWaypoint.transform.position).magnitude < 5)
                {
                    Step = 3;
                }
                break;
            case (3):
                if ((WorldController.PlayerMachine.position - ThirdWaypoint.transform.position).magnitude < 5)
                {
                    Step = 4;
                }
                break;
            case (5):
                // Once auto-targeting has a target, the wave is laid over the special shot button;
                // the isActiveAndEnabled test stops it from being shown again on every tick.
                if (WorldController.FightUi.AutoTargetController.PlayerCurrentTarget != null && !EllipseButtonWave.isActiveAndEnabled)
                {
                    ShowWaveAnitation(EllipseButtonWave, WorldController.FightUi.SpecialShot.gameObject);
                }

                break;
            case (6):
                // The small wave over the binoculars button goes away as soon as camera zoom is
                // on.
                if (WorldController.FightUi.CameraControll.ZoomIsActive && EllipseSmallButtonWave.isActiveAndEnabled)
                {
                    EllipseSmallButtonWave.Hide();
                }

                break;
        }
    }
    /// <summary>
    /// Reacts to a destroyed object during the two combat steps, reading each target tank's
    /// MapActiveObject.isActive to see which tanks are down; calls in any other step do nothing.
    /// </summary>
    public void OnTargetDestroy(DestroybleObject target, bool sniperShot)
    {
        switch (_step)
        {
            case (5):
                // With both tanks down, step 5 ends: after two seconds the panel's OnHide is set
                // to assign step 6 and the panel is hidden. With one tank down, the arrow moves to
                // the survivor and the counter reads "1/2". With both tanks up, nothing changes.
                if (!TargetDuelist0.MapActiveObject.isActive && !TargetDuelist1.MapActiveObject.isActive)
                {
                    TargetArrow.Hide();
                    if (MoveMessage.isActiveAndEnabled)
                    {
                        MoveMessage.Hide();
                    }

                    NotePanel.Show(Localizator.s("PilygonTutorial_message5"), "2/2");
                    NoteMessage.Show(Localizator.s("good_job"), String.Empty, 2);

                    DOVirtual.DelayedCall(2, () =>
                    {
                        NotePanel.OnHide = () => { Step = 6; NotePanel.OnHide = null; };
                        NotePanel.Hide();
                    });
                    
                    Amplitude.Instance.logEvent("tutorial_tank_killed", new Dictionary<string, object>(){{"num", 2}});
                }
                else if (!TargetDuelist0.MapActiveObject.isActive || !TargetDuelist1.MapActiveObject.isActive)
                {
                    if (MoveMessage.isActiveAndEnabled)
                    {
                        MoveMessage.Hide();
                    }
                        
                    TargetArrow.Show(new []{TargetDuelist0.MapActiveObject.isActive ? TargetDuelist0.transform:TargetDuelist1.transform});
                    NotePanel.Show(Localizator.s("PilygonTutorial_message5"), "1/2");
                    Amplitude.Instance.logEvent("tutorial_tank_killed", new Dictionary<string, object>(){{"num", 1}});
                }

                break;
            
            case (6):
                // A kill in step 6 without a sniper shot does not count. A message is shown and,
                // after two seconds, the tank is respawned where it died and locked to Stay, with
                // pitch and roll cleared but its heading kept.
                if (!sniperShot)
                {
                    NoteMessage.Show(Localizator.s("PilygonTutorial_message6"), String.Empty, 2);
                    var deadTank = target.GetComponent<TankDuelist>();

                    if (deadTank != null)
                    {
                        DOVirtual.DelayedCall(2, () =>
                        {
                            var deadTankPosition = deadTank.transform.position;
                            deadTank.ReInit();
                            deadTank.LockMind(TankDuelist.DuelistBehavior.Stay, true);
                            deadTank.transform.position = deadTankPosition;

                            var deadTankRotation = deadTank.transform.eulerAngles;
                            deadTankRotation.x = 0;
                            deadTankRotation.z = 0;
                            deadTank.transform.eulerAngles = deadTankRotation;
                        });
                    }

                    break;
                }
                // A sniper kill counts only while at least one target tank is down.
                if (!TargetDuelist0.MapActiveObject.isActive || !TargetDuelist1.MapActiveObject.isActive)
                {
                    _sniperKills++;
                    NotePanel.Show(Localizator.s("PilygonTutorial_message10"), _sniperKills + "/2");
                    Amplitude.Instance.logEvent("tutorial_tank_killed_aim", new Dictionary<string, object>(){{"num", _sniperKills}});
                }
                // Two counted sniper kills end step 6 the same way step 5 ends, with step 7
                // assigned from the panel's OnHide after a two-second wait.
                if (_sniperKills >= 2)
                {
                    TargetArrow.Hide();
                    NoteMessage.Show(Localizator.s("good_job"), String.Empty, 2);
                    DOVirtual.DelayedCall(2, () =>
                    {
                        NotePanel.OnHide = () => { Step = 7; NotePanel.OnHide = null; };
                        NotePanel.Hide();
                    });
                }

                break;
        }
    }

    /// <summary>
    /// A second way to finish step 1: head rotation deltas are summed while the tutorial is active
    /// and in step 1, and a total of 40 or more moves to step 2. For example, deltas of 15, 15 and
    /// 10 reach 40. Negative deltas lower the sum, and it is never reset.
    /// </summary>
    public void RotateHead(float deltaRotate)
    {
        if (!Active || _step !=1)
        {
            return;
        }
        _tankHeadRotation += deltaRotate;
        
        if (_tankHeadRotation >= 40)
        {
            Step = 2;
        }
    }

    /// <summary>
    /// Clears the static handle and flag so that nothing reads a destroyed tutorial.
    /// </summary>
    void OnDestroy()
    {
        instantiate = null;
        isActive = false;
    }
}
