/*
 * Runs the technology upgrade screen. It owns the list rows, the detail panel, the stat preview
 * and the equip popup, and acts as the shared back-reference that those parts call into. Show and
 * a half-second Update poll both call CheckDelivery, which finishes timed deliveries. Both then
 * re-render the selected technology and the list. Refresh is the single selection path: it fills
 * TechnoInfo and TankParams, moves the selection marker and, while the screen is active, moves the
 * camera to the matching part.
 */
using System;
using System.Linq;

using UnityEngine;

using Dordevel;
using Dordevel.UI;

public class TechnoWindow : AbstractScreen
{
    public TechnoTankParamField TankParams;
    public TechnoInfo TechnoInfo;
    public Transform TechnoListElementsParent;
    public Transform ListElementSelect;
    public TechnoEquipedPopup EquipedPopup;

    /// <summary>
    /// Init collects these rows once. RefreshListElements fills them in the same order as
    /// TechnologiesList, which is why the tutorial loop can pair elements[i] with technology i.
    /// </summary>
    private TechnoListElement[] elements;
    private Technology currentTechnology;
    private float updateTimer = 0;
    private bool isActive;

    public override void Init()
    {
        elements = TechnoListElementsParent.GetComponentsInChildren<TechnoListElement>();
        base.Init();
    }

    /// <summary>
    /// The static references must be assigned before anything in the screen is shown, because rows
    /// and TechnoInfo call back through them.
    /// </summary>
    public override void Show(object[] args = null)
    {
        global::TechnoInfo.TechnoWindow = this;
        TechnoListElement.TechnoWindow = this;

        CheckDelivery();
        RefreshListElements();
        // During the tutorial step for this window, only Tower rows stay clickable, and the Tower
        // technology is selected. Refresh runs here before isActive is set, so the camera is not
        // moved for this first selection.
        if (HungarTutorial.isActive && HungarTutorial.State == HungarTutorial.TutorialState.TechnoWindow)
        {
            for (int i = 0; i < TechnologiesList.Instance.Technologies.Length; i++)
            {
                if (elements[i].Technology.TechnoType != Technology.Type.Tower)
                {
                    elements[i].Interactable = false;
                }
                else
                {
                    Refresh(elements[i].Technology);
                }
            }
        }
        else
        {
            Refresh(TechnologiesList.Instance.Technologies[0]);
        }
        isActive = true;

        base.Show(args);
    }

    /// <summary>
    /// CheckDelivery is static, so it can run without the screen being open. If the pending
    /// technology has already reached the tank class's level count, the delivery is discarded and
    /// the function returns before the duplicate pass.
    /// </summary>
    public static void CheckDelivery()
    {

        long timeNow = SynchronizedTime.Time.Ticks;
        if (StaticData.TechnologyDelivery != null)
        {
            int techId = StaticData.TechnologyDelivery.Key;
            if (StaticData.Technologies[StaticData.TechnologyDelivery.SecondValue][techId] >=
                TechnologiesList.Instance.Technologies[techId].TankClass[
                        TankParamsList.Instant.TankParams[StaticData.TechnologyDelivery.SecondValue].Class].Levels.Length)
            {
                StaticData.TechnologyDelivery = null;
                return;
            }

            TimeSpan deltaTime = new TimeSpan(timeNow - StaticData.TechnologyDelivery.Value);
            // The wait time used is that of the next level, the one indexed by the current stored
            // level for the tank that ordered it.
            if (deltaTime.TotalSeconds >= TechnologiesList.Instance.Technologies[techId].TankClass[TankParamsList.Instant.TankParams[StaticData.TechnologyDelivery.SecondValue].Class].
                Levels[StaticData.Technologies[StaticData.TechnologyDelivery.SecondValue][techId]].DeliverySeconds)
            {
                StaticData.TechnologiesDelivered.Add(new ValuePair<int, int>(techId, StaticData.TechnologyDelivery.SecondValue));
                StaticData.TechnologyDelivery = null;
                StaticData.Save();
            }
        }

        // Duplicate pairs with the same technology and tank are removed so that each pair appears
        // only once. The j-- rechecks the element that RemoveAt shifted into slot j.
        if (StaticData.TechnologiesDelivered.Count > 1)
        {
            for (int i = 0; i < StaticData.TechnologiesDelivered.Count - 1; i++)
            {
                for (int j = i + 1; j < StaticData.TechnologiesDelivered.Count; j++)
                {
                    if (i != j)
                    {
                        if (StaticData.TechnologiesDelivered[i].Key == StaticData.TechnologiesDelivered[j].Key &&
                            StaticData.TechnologiesDelivered[i].Value == StaticData.TechnologiesDelivered[j].Value)
                        {
                            StaticData.TechnologiesDelivered.RemoveAt(j);
                            j--;
                        }
                    }
                }
            }
        }
    }

    public void RefreshWarnings()
    {
        for (int i = 0; i < elements.Length; i++)
        {
            elements[i].RefreshWarning();
        }
    }

    public void RefreshListElements()
    {
        int i = 0;
        bool tutorial = HungarTutorial.isActive && HungarTutorial.State == HungarTutorial.TutorialState.TechnoWindow;
        for (int j = 0; j < TechnologiesList.Instance.Technologies.Length; j++)
        {
            elements[i].Show(TechnologiesList.Instance.Technologies[j], StaticData.Technologies[StaticData.PlayerParams.TankID][j],
                !tutorial || TechnologiesList.Instance.Technologies[j].TechnoType == Technology.Type.Tower);
            i++;
        }
        while (i < elements.Length)
        {
            elements[i++].Hide();
        }
    }

    /// <summary>
    /// First throws if no list row holds a technology with this ID. The selection marker is
    /// reparented onto the row so that it stays attached to it.
    /// </summary>
    public void Refresh(Technology technology)
    {
        currentTechnology = technology;
        TechnoInfo.Show(technology, TankParamsList.Instant.TankParams[StaticData.PlayerParams.TankID].Class);
        TankParams.Show(technology);
        var currentElement = elements.First(x => x.Technology.ID == technology.ID);
        ListElementSelect.position = currentElement.transform.position;
        ListElementSelect.parent = currentElement.transform;
        RefreshWarnings();
        if (isActive)
        {
            HungarCamera.CameraPositionType cameraType;
            switch (technology.TechnoType)
            {
                case Technology.Type.Armor:
                    cameraType = HungarCamera.CameraPositionType.Armor;
                    break;
                case Technology.Type.Engine:
                    cameraType = HungarCamera.CameraPositionType.Engine;
                    break;
                case Technology.Type.Gun:
                    cameraType = HungarCamera.CameraPositionType.MainGun;
                    break;
                case Technology.Type.Tower:
                    cameraType = HungarCamera.CameraPositionType.Tower;
                    break;
                case Technology.Type.Track:
                    cameraType = HungarCamera.CameraPositionType.Track;
                    break;
                default:
                    cameraType = HungarCamera.CameraPositionType.Center;
                    break;
            }
            HungarCamera.MovePositionStatic(cameraType);
        }
    }

    /// <summary>
    /// Every 0.5 seconds of accumulated frame time, the screen finishes any due delivery and
    /// re-renders. This is what keeps the countdown and the arrive-now price current.
    /// </summary>
    void Update()
    {
        updateTimer += Time.deltaTime;
        if (updateTimer > 0.5f)
        {
            CheckDelivery();
            Refresh(currentTechnology);
            RefreshListElements();
            updateTimer = 0f;
        }
    }

    /// <summary>
    /// The camera goes back to Center, and isActive is cleared so that a later Refresh does not
    /// move it.
    /// </summary>
    public override void Hide(Action onHideCallback)
    {
        HungarCamera.MovePositionStatic(HungarCamera.CameraPositionType.Center);
        isActive = false;
        base.Hide(onHideCallback);
    }
}
