/*
 * Keeps the player's currencies, experience, tokens and fuel in memory as SFloat values, persisted
 * through SavePrefs under "PlayerInfo_" plus the parameter name. Init must run before any Get,
 * Set, Add or Check, since they index the dictionary it creates. Set writes to storage first, then
 * to memory, then raises OnParamChanged.
 */
using System.Collections.Generic;
using UnityEngine;
using Dordevel;

public static class PlayerInfo
{
    
    public enum Param
    {
        Money,
        PremiumMoney,
        Experience,
        DeathmatchToken,
        Fuel
    }

    public static Dictionary<Param, Sprite> ParamIcon;
    public static Event<Param,float> OnParamChanged;

    static Dictionary<Param, SFloat> _values;

    public static void Init()
    {
        SetDefaults();
        _values = new Dictionary<Param, SFloat>();
        // Casting 0..count-1 to Param relies on the enum values being consecutive from zero, as
        // declared above.
        for (int i = 0; i < System.Enum.GetNames(typeof(Param)).Length; i++)
        {
            // Parameters with neither a saved value nor a default start at 0.
            _values.Add((Param)i, new SFloat( SavePrefs.GetFloat("PlayerInfo_" + (Param)i, 0f, true)));
        }
        

        OnParamChanged = new Event<Param,float>();

        ParamIcon = new Dictionary<Param, Sprite>();
        // Dictionary.Add throws if two icon entries share a Type.
        for (int i = 0; i < MoneyIconsList.Instance.Icons.Length; i++)
        {
            ParamIcon.Add(MoneyIconsList.Instance.Icons[i].Type, MoneyIconsList.Instance.Icons[i].Icon);
        }
    }

    /****************
     *  Get Methods *
     ****************/

    public static float Get(Param key)
    {
        return _values[key].Value;
    }

   

    /****************
     *  Set Methods *
     ****************/

    public static void Set(Param key, float value)
    {
        SavePrefs.SetFloat("PlayerInfo_" + key, value, true);
        _values[key].Value = value;
        if (OnParamChanged != null)
        {
            OnParamChanged.Invoke(key, value);
        }
    }

    /// <summary>
    /// Clamps at zero: with 100 money, Add(Money, -150) stores 0.
    /// </summary>
    public static void Add(Param key, float value)
    {
        float total = _values[key].Value + value;
        if (total < 0)
            total = 0;
        Set(key, total);
    }

    public static bool Check(Param key, float value)
    {
        return (_values[key].Value >= value);
    }

    /// <summary>
    /// Writes first-launch values only where no saved key exists, so existing saves are left
    /// untouched.
    /// </summary>
    public static void SetDefaults()
    {
        if (!SavePrefs.HasKey("PlayerInfo_" + Param.Money, true))
        {
            SavePrefs.SetFloat("PlayerInfo_" + Param.Money, 250, true);
        }
        if (!SavePrefs.HasKey("PlayerInfo_" + Param.PremiumMoney, true))
        {
            SavePrefs.SetFloat("PlayerInfo_" + Param.PremiumMoney, 25, true);
        }
        if (!SavePrefs.HasKey("PlayerInfo_" + Param.Fuel, true))
        {
            SavePrefs.SetFloat("PlayerInfo_" + Param.Fuel, 12, true);
        }
        
    }

    /// <summary>
    /// A Price negated with unary minus subtracts its amount, still clamped at zero.
    /// </summary>
    public static void Add(Price price)
    {
        Add(price.Type, price.Value);
    }

    public static bool Check(Price price)
    {
        return Check(price.Type, price.Value);
    }

}
