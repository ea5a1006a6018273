using System;
using UnityEngine;

/// <summary>
/// Turns the experience gained into levels on entering the garage: while the experience covers the next
/// level, that level's experience is spent, the level raised and the level-up window shown. OnHide runs
/// when the last level-up window closes.
/// </summary>
public class ExperienceWindow : MonoBehaviour
{
    public Action OnHide;

    private LevelUpWindow _levelUpWindow;

    public void Init()
    {
        LevelUp();
    }

    private bool LevelUp()
    {
        float need = Constants.ExpToLevel(StaticData.PlayerParams.Level + 1);
        if (PlayerInfo.Get(PlayerInfo.Param.Experience) < need)
            return false;

        PlayerInfo.Add(PlayerInfo.Param.Experience, -need);
        StaticData.PlayerParams.Level++;

        if (_levelUpWindow == null)
        {
            _levelUpWindow = Instantiate(Resources.Load<GameObject>("Prefab/Hungar/LevelUpWindow")).GetComponent<LevelUpWindow>();
            _levelUpWindow.Init(false);
        }
        _levelUpWindow.Show(LevelUpClosed);
        return true;
    }

    private void LevelUpClosed()
    {
        if (!LevelUp() && OnHide != null)
            OnHide();
    }
}
