/*
 * Previews how upgrading one technology by a single level would change every tank stat, using one
 * TechnoTankParamElem row per stat. It also has a static helper that turns a given set of
 * technology levels into raw stat values for the current tank.
 */
using UnityEngine;

using System.Collections.Generic;

public class TechnoTankParamField : MonoBehaviour
{
    [SerializeField]
    private Transform ElemsParent;

    /// <summary>
    /// These rows are found once among ElemsParent's children and reused. There must be at least as
    /// many rows as StatType members.
    /// </summary>
    private TechnoTankParamElem[] elems;

    public void Show(Technology technology)
    {
        if (elems == null || elems.Length == 0)
        {
            elems = ElemsParent.GetComponentsInChildren<TechnoTankParamElem>();
        }
        // The current levels and a copy with technology.ID raised by one are passed to two
        // TankParamsManager instances. This gives the before and after value of each stat.
        TankParamsManager oldTankParams = new TankParamsManager(StaticData.PlayerParams.TankID, StaticData.Technologies[StaticData.PlayerParams.TankID]);
        int[] newTech = new int[StaticData.Technologies[StaticData.PlayerParams.TankID].Length];
        for (int i = 0; i < newTech.Length; i++)
        {
            if (i == technology.ID)
                newTech[i] = StaticData.Technologies[StaticData.PlayerParams.TankID][i] + 1;
            else
                newTech[i] = StaticData.Technologies[StaticData.PlayerParams.TankID][i];
        }

        TankParamsManager tankParams = new TankParamsManager(StaticData.PlayerParams.TankID, newTech);
        int j = 0;
        // Loop indexes are cast straight to StatType, which assumes its members are numbered 0
        // through count minus one. ShootSpeed is inverted as one minus the ratio, the same way as
        // in TechnoEquipedPopup.
        for (int i = 0; i < System.Enum.GetValues(typeof(TankStat.StatType)).Length; i++)
        {
            TankStat.StatType value = (TankStat.StatType)i;
            TankStatWithIcon stat = TankParamsList.GetTankStat(value);
            if (value == TankStat.StatType.ShootSpeed)
            {
                elems[j].Show(value.ToString(), 1f - oldTankParams.GetValue(value) / stat.Value, 1f - tankParams.GetValue(value) / stat.Value, stat.Icon);
            }
            else
            {
                elems[j].Show(value.ToString(), oldTankParams.GetValue(value) / stat.Value, tankParams.GetValue(value) / stat.Value, stat.Icon);
            }
            j++;
        }
        // Any rows beyond the number of stats are hidden.
        while (j < elems.Length)
        {
            elems[j++].Hide();
        }
    }

    /// <summary>
    /// Always uses StaticData's current tank ID together with the given level array. Damage is the
    /// weapon's base damage times the bonus. Shoot speed is the reciprocal of reload speed times
    /// the bonus; for example, a reload of 2 with a bonus of 0.5 gives 1.
    /// </summary>
    public static Dictionary<TankStat.StatType, float> GetPrams(int[] technologies, Weapon.WeaponType weaponType)
    {
        Dictionary<TankStat.StatType, float> values = new Dictionary<TankStat.StatType, float>();
        TankParamsManager tankParamsManager = new TankParamsManager(StaticData.PlayerParams.TankID, technologies);
        values.Add(TankStat.StatType.Damage, WeaponList.Items[weaponType].BaseDamage * tankParamsManager.GetBonus(TankStat.StatType.Damage));
        values.Add(TankStat.StatType.ShootSpeed, 1f / (WeaponList.Items[weaponType].ReloadSpeed * tankParamsManager.GetBonus(TankStat.StatType.ShootSpeed)));
        values.Add(TankStat.StatType.Health, tankParamsManager.GetValue(TankStat.StatType.Health));
        values.Add(TankStat.StatType.Speed, tankParamsManager.GetValue(TankStat.StatType.Speed));
        values.Add(TankStat.StatType.Mobility, tankParamsManager.GetValue(TankStat.StatType.Mobility));
        return values;
    }
}
