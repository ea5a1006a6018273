using UnityEngine;

/// <summary>
/// The technologies (ID = index) and the level icons, from the Resources/TechnologiesList asset.
/// </summary>
public class TechnologiesList : ScriptableObject
{
    static TechnologiesList _instance;

    public static TechnologiesList Instance
    {
        get
        {
            if (_instance == null)
                _instance = Resources.Load<TechnologiesList>("TechnologiesList");
            return _instance;
        }
    }

    public Technology[] Technologies;
    public Sprite[] LevelIcons;
}
