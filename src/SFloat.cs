/*
 * Float holder that stores the value minus a random integer offset drawn on each set and adds the
 * offset back on read; float rounding can shift the low digits.
 */
using UnityEngine;

public class SFloat
{
    float _Value;
    int offset = 0;

    public SFloat(float value = 0)
    {
        Value = value;
    }

    public float Value
    {
        set
        {
            offset = UnityEngine.Random.Range(-123456, 123456);
            _Value = value - offset;
        }

        get
        {
            return _Value + offset;
        }
    }

    public override string ToString()
    {
        return string.Format("{0}", Value);
    }
}
