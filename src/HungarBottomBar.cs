using System;
using UnityEngine;

public class HungarBottomBar : Dordevel.UI.AbstractPanel
{
}
