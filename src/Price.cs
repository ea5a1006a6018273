/*
 * Serializable cost or reward amount for one player parameter, negatable with unary minus.
 */
using System;

[Serializable]
public class Price {
    public PlayerInfo.Param Type;
    public float Value;

    public Price() { }

    public static Price operator -(Price x) {
        return new Price() { Type = x.Type, Value = -x.Value };
    }
}
