/*
 * Serializable generic triple of a Key and two values, with public fields and a parameterless
 * constructor for serializers.
 */
using System;
using UnityEngine;

[Serializable]
public class ValueTriple<T, K, H>
{
    public T Key;
    public K Value;
    public H SecondValue;
    public ValueTriple() { }
    public ValueTriple(T key, K value, H secondValue) { Key = key; Value = value; SecondValue = secondValue; }
}
