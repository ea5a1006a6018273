using System;
using UnityEngine;

public static class FuelController
{
    public static void AddFuel(int fuel) { }
}
