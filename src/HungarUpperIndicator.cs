using UnityEngine;
using UnityEngine.UI;

public class HungarUpperIndicator : MonoBehaviour
{
    public Text Text;
    public int CurrentValue;
    public void Stop() { }
}
