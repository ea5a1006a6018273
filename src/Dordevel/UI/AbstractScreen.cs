using System;
using UnityEngine;

namespace Dordevel.UI
{
    public abstract class AbstractScreen : MonoBehaviour, IScreen
    {
        public virtual void Init() { }
        public virtual void Show(object[] args = null) { }
        public virtual void Return() { }
        public virtual void Hide(Action onHide = null) { }
    }
}
