using UnityEngine;

/// <summary>
/// The training ground's scene part: once the world has built the player's tank and the mission's two bots,
/// the bots are the tutorial's targets (the prefab's Targets stand in for them until then), held still and
/// silent, and the tutorial starts.
/// </summary>
public class PolygonTutorialScene : MonoBehaviour
{
    public PolygonTutorial Tutorial;

    void Start()
    {
        Tutorial.TargetDuelist0 = WorldController.TankDuelistList[0];
        Tutorial.TargetDuelist1 = WorldController.TankDuelistList[1];
        Tutorial.Init();
        if (!Tutorial.Active)
            return;
        Tutorial.TargetDuelist0.LockMind(TankDuelist.DuelistBehavior.Stay, true);
        Tutorial.TargetDuelist1.LockMind(TankDuelist.DuelistBehavior.Stay, true);
        Tutorial.StartTutorial();
    }
}
