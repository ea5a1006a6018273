/*
 * Deactivates its own GameObject in Start, so it is hidden once the scene runs.
 */
using UnityEngine;

public class FPSDebug : MonoBehaviour
{

    void Start()
    {
        gameObject.SetActive(false);
    }
}
