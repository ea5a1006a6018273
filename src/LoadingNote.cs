/*
 * Asset holding a list of note strings, loaded from Resources on first access of Instant and then
 * cached.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Assets/Resources/LoadingNote", menuName = "GameConfigs/Base/LoadingNote", order = 1)]
public class LoadingNote : ScriptableObject
{
    private static LoadingNote _instant;

    public static LoadingNote Instant
    {
        get
        {
            if (_instant == null)
            {
                _instant = Resources.Load<LoadingNote>("LoadingNote");
            }

            return _instant;
        }
    }

    public string[] Notes;

}
