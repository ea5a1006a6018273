using UnityEngine;

/// <summary>
/// A trigger at the edge of the map (layer Constants.WORLD_BORDER); a Damage border destroys what
/// enters it (DestroybleObject.OnTriggerEnter).
/// </summary>
public class WorldBorder : MonoBehaviour
{
    public enum BorderType { Damage }
    public BorderType Type;
}
