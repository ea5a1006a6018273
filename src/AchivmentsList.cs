/*
 * Asset, created from the Unity Create menu, that holds an array of
 * AchivmentsManager.AchivmentCreateInfo entries.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "Resources/AchivmentsList", menuName = "GameConfigs/Base/AchivmentsList", order = 1)]
public class AchivmentsList : ScriptableObject
{
    public AchivmentsManager.AchivmentCreateInfo[] AchivmentsInfo;
}
