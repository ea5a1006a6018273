/*
 * One serializable shop offer, edited in ShopWindowPurchasesList and looked up there by ID, name
 * or PurchaseType.
 */
using UnityEngine;

[System.Serializable]
public class ShopWindowPurchases
{
    public enum PurchaseType
    {
        Money, PremiumMoney, Fuel, PremiumAccaunt
    }

    public string Name;
    public int ID;
    public bool AdVideo;
    public Sprite Icon;
    public PurchaseType Type;
    public float Value;
    public string[] Description;
}
