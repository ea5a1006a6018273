/*
 * Context-menu action that forces the lazy loads of bot difficulty, tank parameters and
 * technologies, discarding the values read.
 */
using UnityEngine;

public class DownloadRemoteParams : MonoBehaviour
{
    [ContextMenu("Download")]
    public void Download()
    {
        BotDifficulty.Init();

        _ = TankParamsList.GetTank(0);

        _ = TechnologiesList.Instance.Technologies[0].Name;

        Debug.Log("downloaded");
    }
}
