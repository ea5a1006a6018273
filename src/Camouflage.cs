/*
 * Serializable camouflage entry with a texture, a price and an unlock requirement, stored in
 * CamouflageList.
 */
using UnityEngine;

[System.Serializable]
public class Camouflage
{
    public string Name;
    public int ID;

    public Texture Texture;
    public Price Price;
    public RequirementType Requirement;
}
