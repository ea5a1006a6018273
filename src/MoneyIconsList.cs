/*
 * Asset holding the money icon entries, loaded from Resources the first time Instance is read and
 * cached in a static field after that.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Assets/Resources/MoneyIconsList", menuName = "GameConfigs/Base/MoneyIconsList", order = 1)]
public class MoneyIconsList : ScriptableObject {

    public MoneyIcon[] Icons;

    private static MoneyIconsList instance;


    public static MoneyIconsList Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Resources.Load<MoneyIconsList>("MoneyIconsList");
            }
            return instance;
        }
    }
}
