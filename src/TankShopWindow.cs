using System;
using UnityEngine;

public class TankShopWindow : MonoBehaviour
{
    public void ShowCurrentTank() { }
}
