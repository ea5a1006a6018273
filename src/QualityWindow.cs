using System;
using UnityEngine;

/// <summary>
/// Opened from the settings and pause windows, which hide themselves and pass the way back to them:
/// Close hides it and calls that. The game keeps no quality setting of its own for it to change.
/// </summary>
public class QualityWindow : MonoBehaviour
{
    static QualityWindow _instance;
    Action _onClose;

    public static void Show(Action onClose)
    {
        if (_instance == null)
        {
            _instance = FindObjectOfType<QualityWindow>();
            if (_instance == null)
                _instance = Instantiate(Resources.Load<GameObject>("Prefab/QualityWindow")).GetComponent<QualityWindow>();
        }
        _instance._onClose = onClose;
        _instance.gameObject.SetActive(true);
    }

    public void Close()
    {
        gameObject.SetActive(false);
        Action onClose = _onClose;
        _onClose = null;
        if (onClose != null)
            onClose();
    }

    void OnDestroy()
    {
        _instance = null;
    }
}
