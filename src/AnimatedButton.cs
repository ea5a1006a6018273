using UnityEngine;
using UnityEngine.Events;

public class AnimatedButton : MonoBehaviour
{
    public UnityEvent OnClick = new UnityEvent();
    public bool interactable = true;
    public void Init() { }
    public void SetPress() { }
    public void SetRelease() { }
}
