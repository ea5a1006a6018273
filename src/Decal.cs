/*
 * Serializable decal entry with a texture, a price, an unlock requirement and the place on the
 * tank where it goes.
 */
using UnityEngine;

[System.Serializable]
public class Decal
{
    public string Name;
    public int ID;

    public Texture Texture;
    public Price Price;
    public RequirementType Requirement;
    public DecalPlace Place;

    public enum DecalPlace
    {
        Head,
        Side
    }
}
