using System;
using UnityEngine;

public class FuelInfoWindow : Dordevel.UI.AbstractScreen
{
}
