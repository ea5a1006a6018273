using System;
using UnityEngine;

public class TextCompressionField : MonoBehaviour
{
    public string text;
}
