/*
 * Serializable generic pair with public Key and Value fields and an empty constructor for
 * serializers.
 */
using System;
using UnityEngine;

[Serializable]
public class ValuePair<T, K>
{
    public T Key;
    public K Value;
    public ValuePair() { }
    public ValuePair(T key, K value) { Key = key; Value = value; }
}
