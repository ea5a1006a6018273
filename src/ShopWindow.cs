using System;
using UnityEngine;

public class ShopWindow : Dordevel.UI.AbstractScreen
{
    public static void PackBuyed(string productId) { }
    public static void PackFail(string productId) { }
}
