/*
 * Loads the shop offer asset once, copies its entries sorted by ID into the static Purchases list,
 * and maps three currency types to sprites. Every static lookup reads that list, so Init must run
 * before any of them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "Assets/Resources/ShopWindowPurchases", menuName = "GameConfigs/Base/ShopWindowPurchases", order = 1)]
public class ShopWindowPurchasesList : ScriptableObject
{
    private static ShopWindowPurchasesList _current;
    private static int _lastDayUpdate;

    public List<ShopWindowPurchases> purchases;
    public Sprite silverSprite;
    public Sprite goldSprite;
    public Sprite expSprite;
    public Sprite fuelSprite;

    public static Dictionary<ShopWindowPurchases.PurchaseType, Sprite> ParamSprites; 


    public static List<ShopWindowPurchases> Purchases;
    public static void Init()
    {
        if (_current != null)
        {
            return;
        }
        _current = Resources.Load<ShopWindowPurchasesList>("ShopWindowPurchases");
        _current.OrderByID();

        // Only Money, PremiumMoney and Fuel get sprites; PremiumAccaunt has no entry, so indexing
        // ParamSprites with it throws KeyNotFoundException.
        ParamSprites = new Dictionary<ShopWindowPurchases.PurchaseType, Sprite>();
        ParamSprites.Add(ShopWindowPurchases.PurchaseType.Money, _current.silverSprite);
        ParamSprites.Add(ShopWindowPurchases.PurchaseType.PremiumMoney, _current.goldSprite);
        ParamSprites.Add(ShopWindowPurchases.PurchaseType.Fuel, _current.fuelSprite);

    }

    /// <summary>
    /// Instance method that fills the static Purchases list with a new sorted list, so the asset's
    /// own list keeps its authored order.
    /// </summary>
    private void OrderByID()
    {
        Purchases = purchases.OrderBy(x => x.ID).ToList();
    }

    /// <summary>
    /// Returns null when nothing matches; with duplicate IDs or names, the entry earliest in ID
    /// order wins.
    /// </summary>
    public static ShopWindowPurchases GetPurchases(int id)
    {
        return Purchases.FirstOrDefault(x => x.ID == id);
    }
    public static ShopWindowPurchases GetPurchases(string name)
    {
        return Purchases.FirstOrDefault(x => x.Name == name);
    }

    /// <summary>
    /// Maps the three PlayerInfo params that have a shop type; any other param gets a new empty
    /// list rather than null.
    /// </summary>
    public static List<ShopWindowPurchases> GetPurchases(PlayerInfo.Param rewardType)
    {
        ShopWindowPurchases.PurchaseType type;
        switch (rewardType) {
            case PlayerInfo.Param.Money:
                type = ShopWindowPurchases.PurchaseType.Money;
                break;
            case PlayerInfo.Param.PremiumMoney:
                type = ShopWindowPurchases.PurchaseType.PremiumMoney;
                break;
            case PlayerInfo.Param.Fuel:
                type = ShopWindowPurchases.PurchaseType.Fuel;
                break;
            default:
                return new List<ShopWindowPurchases>();
        }
        return GetPurchases(type);
    }

    

    public static List<ShopWindowPurchases> GetPurchases(ShopWindowPurchases.PurchaseType purchaseType)
    {
        return Purchases.Where(x => x.Type == purchaseType).ToList();
    }

    public static int PurchasesCount { get { return Purchases.Count; } }
    /// <summary>
    /// Returns the shared list itself, so a caller that changes it changes what every lookup sees.
    /// </summary>
    public static List<ShopWindowPurchases> PurchasesList {  get { return Purchases; } }


}
