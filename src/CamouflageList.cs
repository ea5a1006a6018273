/*
 * Loads the CamouflageList asset from Resources on first access and exposes its entries as a
 * static dictionary keyed by ID, along with the tutorial texture.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Assets/Resources/CamouflageList", menuName = "GameConfigs/Base/CamouflageList", order = 1)]
public class CamouflageList : ScriptableObject
{
    [SerializeField]
    private Camouflage[] items;
    [SerializeField]
    private Texture tutorialCamouflage;

    private static Dictionary<int, Camouflage> camouflages;
    private static Texture tutorialTexture;

    public static Dictionary<int, Camouflage> Camouflages
    {
        get
        {
            if (camouflages == null)
                Init();

            return camouflages;
        }
    }

    public static Texture TutorialCamouflage
    {
        get
        {
            if (camouflages == null)
                Init();

            return tutorialTexture;
        }
    }

    /// <summary>
    /// Both properties trigger this on first use. Dictionary.Add throws on a repeated ID, so IDs in
    /// the asset must be unique.
    /// </summary>
    static void Init()
    {
        camouflages = new Dictionary<int, Camouflage>();
        CamouflageList source = Resources.Load<CamouflageList>("CamouflageList");

        for (int i = 0; i < source.items.Length; i++)
        {
            camouflages.Add(source.items[i].ID, source.items[i]);
        }

        tutorialTexture = source.tutorialCamouflage;
    }
}
