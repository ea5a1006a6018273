/*
 * Serializable pair linking a player parameter to its display sprite.
 */
using UnityEngine;
using System;

[Serializable]
public class MoneyIcon {
    public PlayerInfo.Param Type;
    public Sprite Icon;
}
