/*
 * Central compile-time tuning values shared across the game, plus a lazily built experience table.
 * ExpToLevel and AllExpToLevel share two static arrays that are grown together and filled by
 * CalcExpToLevel, so whichever is called first builds the table for both; LevelToExp walks the
 * cumulative table upward until it passes the given experience.
 */
using UnityEngine;

public class Constants {

    public const string LAST_VERSION = "1.1.14";
    public const string UPDATE_MESSAGE_EN = "What's new:\n- Game balance improved\n- Tank classes added\n- The new tank \"Peacemaker\"\n- Bug fixes";
    public const string UPDATE_MESSAGE_RU = "Что нового:\n- Доработан баланс игры\n- Добавлены классы танков\n- Новый танк \"Миротворец\"\n- Исправлены ошибки";


    public const string UNITY_ADS = "YOUR_UNITY_ADS_GAME_ID";
    public const string ADMOB_BANNER_ID = "YOUR_ADMOB_BANNER_ID";
    public const string ADMOB_INTERSTITIAL_ID = "YOUR_ADMOB_INTERSTITIAL_ID";

    public const string AMPLITUDE_KEY = "YOUR_AMPLITUDE_KEY";
    
    public const string C_KEY = "YOUR_C_KEY";
    public const string D_KEY = "YOUR_D_KEY";

    public const int DEFAULT = 0;
    /// <summary>
    /// Physics layer indices; the masks below shift 1 by each index, so every index must stay
    /// within 0 to 31 to fit in an int.
    /// </summary>
    public const int PLAYER_LAYER = 8;
    public const int BULLET_LAYER = 9;
    public const int ENEMY_BULLET_LAYER = 10;
    public const int ENEMY_LAYER = 11;
    public const int BOMB_LAYER = 12;
    public const int MISSION_LAYER = 13;
    public const int TREE_LAYER = 14;
    public const int FRIENDLY_BULLET_LAYER = 15;
    public const int FORSE_FIELD = 16;
    public const int COLLECTABLE_ITEMS = 17;
    public const int WORLD_BORDER = 18;

    /// <summary>
    /// Masks are built with + rather than |, which gives the same bits only while each layer
    /// appears once; listing a layer twice would carry into the next bit. This one sums to 122625
    /// and leaves out MISSION_LAYER, COLLECTABLE_ITEMS and WORLD_BORDER.
    /// </summary>
    public const int HIT_LAYER_MASK = (1 << DEFAULT) + (1 << PLAYER_LAYER) + (1 << BULLET_LAYER) + (1 << ENEMY_BULLET_LAYER) + (1 << ENEMY_LAYER) + (1 << BOMB_LAYER) + (1 << TREE_LAYER) + (1 << FRIENDLY_BULLET_LAYER) + (1 << FORSE_FIELD);
    /// <summary>
    /// Bits 0, 8, 11 and 14 only, so the bullet, bomb and force-field layers are excluded; the
    /// camera mask below is this minus PLAYER_LAYER.
    /// </summary>
    public const int TARGET_LAYER_MASK = (1 << DEFAULT) + (1 << PLAYER_LAYER) + (1 << ENEMY_LAYER) + (1 << TREE_LAYER);
    public const int CAMERA_HIT_LAYER_MASK = (1 << DEFAULT) + (1 << ENEMY_LAYER) + (1 << TREE_LAYER);

    public const float CAMERA_TARGET_DISTANCE = 1000;

    public const float FLIP_DAMAGE_PER_SECOND = 5;
    public const float RAM_DAMAGE_KOEF = 3000;
    public const float EXPLOSION_FORCE_DAMPING = 0.00001f;
    public const float FALL_DAMAGE_DAMPING = 20;
    public const float SNIPER_DAMAGE_BONUS = 2.5f;
    public const float MAX_CAMERA_ZOOM = 3F;

    public const int SHOTGUN_COUNT = 9;
    public const float SHOTGUN_SCATTER = 0.03F;
    public const float MACHINEGUN_DELAY = 0.2F;
    public const float SPECIAL_DELAY = 1F;

    public const float TANK_MAX_HEALTH = 100F;

    public const float AUTOTARGET_DISTANCE = 300F;
    public const float AUTOTARGET_MAX_ANGLE = 30F;
    public const float AUTOTARGET_MIN_ANGLE = 4F;

    public const int CARD_MAX_LEVEL = 12;
    public const int MAX_SIMPLE_CASE_COUNT = 4;

    public const float CASE_OPEN_PRICE_KOEF = 0.0016667f;

    public const int FREE_CASE = 0;
    public const int BATTLE_CASE = 1;

    /// <summary>
    /// 4 * 60 * 60 = 14400 and 24 * 60 * 60 = 86400, i.e. four hours and one day when read as
    /// seconds.
    /// </summary>
    public const int FREE_CASE_TIME = 4 * 60 * 60;
    public const int BATTLE_CASE_TIME = 24 * 60 * 60;
    public const int BATTLE_CASE_MEDALS = 10;

    public const string TIME_SERVER_ADRESS = "http://time.example/timestamp.php";

    public const float SHOP_CARD_GENERATE_RARE_CHANCE = 0.065F;
    public const float AD_REWARD_KOEF = 2F;

    public const float MONEY_EXCHANGE_KOEF = 0.002f;
    public const float RAYCAST_MAX_DISTANCE = 1000F;


    public const int RESTORE_PRICE = 1;

    public const float RESPAWN_TIME = 11;

    public const float SCORE_BY_DAMAGE = 1;
    public const float SCORE_BY_KILL = 30;
    public const float SCORE_BY_RAMPAGE = 50;
    public const float SCORE_BY_DOUBLEKILL = 20;
    public const float SCORE_BY_TRIPLEKILL = 50;
    public const float SCORE_BY_REVENGE = 10;
    public const float SCORE_BY_RAMKILL = 15;
    public const float SCORE_BY_SNIPERKILL = 5;

    public const float MAX_FUEL = 12;
    public const float FUEL_TIME = 600;
    public const float FUEL_BY_CRYSTAL = 1;
    public const float FUEL_BY_AD = 4;


    public static readonly int[] WEAPON_SLOTS_LEVEL = new int[] { 0, 0, -1, 5, 15, 25};

    /// <summary>
    /// Each entry after the second is the sum of the two before it (3 + 5 = 8, 5 + 8 = 13); this
    /// table and the price table both hold 11 entries.
    /// </summary>
    public static readonly int[] CARD_LEVEL_COUNT = new int[] { 3, 5, 8, 13, 21, 34, 55, 89, 144, 233, 377};
    public static readonly int[] CARD_LEVEL_PRICE = new int[] { 50, 200, 500, 1500, 3000, 7000, 15000, 35000, 70000, 150000, 300000 };

    public static readonly int[] DUEL_LEVELS_REQ = new int[] { 1, 2, 3 };

    /// <summary>
    /// Always reallocated together with the same length, and null until the first lookup.
    /// </summary>
    private static float[] expToLevelMass;
    private static float[] allExpToLevelMass;

    /// <summary>
    /// Clamps negative levels to 0, then rebuilds both tables with length level + 2 whenever level
    /// is past the end, so the arrays only ever grow and each growth recomputes every entry from
    /// scratch.
    /// </summary>
    public static float ExpToLevel(int level)
    {
        if(level < 0)
        {
            level = 0;
        }
        if (expToLevelMass == null || expToLevelMass.Length <= level)
        {
            expToLevelMass = new float[level + 2];
            allExpToLevelMass = new float[level + 2];
            CalcExpToLevel();
        }
        return expToLevelMass[level];
    }    

    /// <summary>
    /// Same lazy growth as ExpToLevel but reads the running total, e.g. AllExpToLevel(4) = 0 + 0 +
    /// 500 + 3000 + 4000 = 7500.
    /// </summary>
    public static float AllExpToLevel(int level)
    {
        if (level < 0)
        {
            level = 0;
        }
        if (expToLevelMass == null || expToLevelMass.Length <= level)
        {
            expToLevelMass = new float[level + 2];
            allExpToLevelMass = new float[level + 2];
            CalcExpToLevel();
        }
        return allExpToLevelMass[level];
    }


    /// <summary>
    /// Counts up until the cumulative requirement exceeds exp, then steps back one, returning the
    /// highest level whose total is at most exp: exp 3500 stops at level 4 (7500) and returns 3;
    /// exp 0 returns 1 because levels 0 and 1 both need 0; a negative exp returns -1.
    /// </summary>
    public static int LevelToExp(float exp)
    {
        var allExp = AllExpToLevel(0);
        int level = 0;
        while (allExp <= exp)
        {
            allExp = AllExpToLevel(++level);
        }
        level--;
        return level;
    }

    /// <summary>
    /// Levels 0 and 1 cost 0, level 2 costs 500, level 3 costs 3000; from level 4 each step adds
    /// 1000 * koef to the previous cost, with koef growing by 10% after each use, giving 4000,
    /// 5100, 6310 and so on.
    /// </summary>
    private static void CalcExpToLevel()
    {
        
        float koef = 1F;
        float allExp = 0;
        for (int i = 0; i < expToLevelMass.Length; i++)
        {
            if (i <= 1)
            {
                expToLevelMass[i] = 0;
            } else if (i == 2)
            {
                expToLevelMass[i] = 500;
            }
            else if (i == 3)
            {
                expToLevelMass[i] = 3000;
            } else
            {
                expToLevelMass[i] = expToLevelMass[i - 1] + 1000 * koef;
                koef *= 1.1f;
            }
            allExp += expToLevelMass[i];
            allExpToLevelMass[i] = allExp;
        }
    }



}
