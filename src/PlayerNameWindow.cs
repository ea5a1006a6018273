using System;
using UnityEngine;

public class PlayerNameWindow : Dordevel.UI.AbstractScreen
{
    public void RefreshFlag() { }
}
