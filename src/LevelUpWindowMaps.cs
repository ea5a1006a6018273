/*
 * Map panel of the level-up popup: Init shows icons of missions unlocked at exactly the player's
 * current level and marks the panel Active if any exist, and Showed clears the flag.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class LevelUpWindowMaps : MonoBehaviour
{
    [SerializeField]
    Text headText;
    [SerializeField]
    Transform mapsParent;

    private bool active;

    public bool Active
    {
        get
        {
            return active;
        }
    }

    public void Init()
    {
        active = false;

        List<int> avaibleMaps = new List<int>(); 

        for (int i = 0; i < MissionData.Missions.Count; i++)
        {
            if(MissionData.Missions[i].Requirements.Type == Requirement.Conditions.LEVEL && MissionData.Missions[i].Requirements.Value == StaticData.PlayerParams.Level)
            {
                avaibleMaps.Add(MissionData.Missions[i].ID);
            }
        }

        // With no maps, the icon objects keep their previous state and the panel stays inactive.
        if (avaibleMaps.Count == 0)
            return;

        List<Image> iconObjects = Utils.GetListOf<Image>(mapsParent, false);
        int iconObjectIndex = 0;


        // Fills icons in order up to the smaller count, then hides the remaining icon objects; for
        // example, two maps and five icons shows two and hides three.
        for (iconObjectIndex = 0; iconObjectIndex < avaibleMaps.Count && iconObjectIndex < iconObjects.Count; iconObjectIndex++)
        {
            iconObjects[iconObjectIndex].sprite = MissionData.Missions.First((x) => { return x.ID == avaibleMaps[iconObjectIndex]; }).Icon;
            iconObjects[iconObjectIndex].gameObject.SetActive(true);
        }
        for (; iconObjectIndex < iconObjects.Count; iconObjectIndex++)
        {
            iconObjects[iconObjectIndex].gameObject.SetActive(false);
        }
        active = true;
    }

    public void Showed()
    {
        active = false;
    }
}
