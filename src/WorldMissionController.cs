using System;
using UnityEngine;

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
    public void Init() { }
}
