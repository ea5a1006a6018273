using System;
using UnityEngine;

public class ElementAnimator : MonoBehaviour
{
    protected bool _active;
    public virtual void Init(bool active) { _active = active; }
    public virtual void Show() { _active = true; }
    public virtual void Hide(Action onHide = null) { _active = false; }
    public virtual void InstantHide() { _active = false; }
}
