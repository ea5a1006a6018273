using System;
using UnityEngine;

namespace Dordevel.UI
{
    /// <summary>
    /// A screen of ScreenController's history: Init once when the controller first gets it, Show when opened,
    /// Return when the back button comes back to it, Hide when another screen replaces it.
    /// </summary>
    public abstract class AbstractScreen : MonoBehaviour, IScreen
    {
        public virtual void Init() { }

        public virtual void Show(object[] args = null)
        {
            gameObject.SetActive(true);
        }

        public virtual void Return()
        {
            gameObject.SetActive(true);
        }

        public virtual void Hide(Action onHide = null)
        {
            gameObject.SetActive(false);
            if (onHide != null)
                onHide();
        }
    }
}
