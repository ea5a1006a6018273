using System;
using UnityEngine;

/// <summary>
/// A mission map's goals: targets to destroy or to save (with their rewards) and the waypoint triggers
/// they must or must not reach; GameController marks the targets and checks the goals.
/// </summary>
public class WorldMissionController : MonoBehaviour
{
    [Serializable]
    public class MissionTarget
    {
        public enum ActionType { Destroy, Save }
        public DestroybleObject[] Target;
        public ActionType TargetAction;
        public bool Completed;
        public Price[] Rewards;
    }
    [Serializable]
    public class MissionTriggerEvent
    {
        public enum TriggerType { DestroyBeforeEnter, DestroyBeforeExit, SaveUntilExit, SaveUntillEnter }
        public DestroybleObject Target;
        public Collider Trigger;
        public TriggerType Type;
        public bool Complete;
    }
    public MissionTarget[] Targets;
    public MissionTarget[] SecondaryTargets;
    public MissionTriggerEvent[] MissionTriggers;
    /// <summary>
    /// Every goal open again, every trigger on the waypoint layer.
    /// </summary>
    public void Init()
    {
        foreach (var target in Targets)
            target.Completed = false;
        foreach (var target in SecondaryTargets)
            target.Completed = false;
        foreach (var trigger in MissionTriggers)
        {
            trigger.Complete = false;
            trigger.Trigger.gameObject.layer = Constants.MISSION_LAYER;
        }
    }
}
