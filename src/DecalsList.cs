/*
 * Loads the DecalsList asset from Resources the first time Decals is read and caches its entries
 * in a static dictionary keyed by ID.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Assets/Resources/DecalsList", menuName = "GameConfigs/Base/DecalsList", order = 1)]
public class DecalsList : ScriptableObject
{
    [SerializeField]
    private Decal[] items;

    private static Dictionary<int, Decal> decals;

    public static Dictionary<int, Decal> Decals
    {
        get
        {
            if (decals == null)
                Init();

            return decals;
        }
    }

    /// <summary>
    /// Add throws on a repeated ID, so each decal in the asset needs a unique one.
    /// </summary>
    static void Init()
    {
        decals = new Dictionary<int, Decal>();
        DecalsList source = Resources.Load<DecalsList>("DecalsList");

        for (int i = 0; i < source.items.Length; i++)
        {
            decals.Add(source.items[i].ID, source.items[i]);   
        }
    }
}
