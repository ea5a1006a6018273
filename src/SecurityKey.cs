/*
 * Editor-created asset holding the Key and E_Key strings.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Assets/Resources/SecurityKey", menuName = "GameConfigs/Base/SecurityKey", order = 1)]
public class SecurityKey : ScriptableObject
{
    public string Key;
    public string E_Key;
}
