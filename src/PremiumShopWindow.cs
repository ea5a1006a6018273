using System;
using UnityEngine;

public class PremiumShopWindow : Dordevel.UI.AbstractScreen
{
}
