using System;
using UnityEngine;

namespace Dordevel.UI
{
    /// <summary>
    /// Base of the screens shown through ScreenController: showing activates the object and hiding
    /// deactivates it.
    /// </summary>
    public abstract class AbstractScreen : MonoBehaviour, IScreen
    {
        public virtual void Init()
        {
        }

        public virtual void Show(object[] args)
        {
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Called when the screen above this one is closed.
        /// </summary>
        public virtual void Return()
        {
        }

        public virtual void Hide(Action onHideCallback)
        {
            Hide();
            onHideCallback();
        }

        public virtual void Hide()
        {
            gameObject.SetActive(false);
        }

        public virtual void OnBackPressed()
        {
        }

        public virtual void InstantShow()
        {
            gameObject.SetActive(true);
        }

        public virtual void InstantHide()
        {
            gameObject.SetActive(false);
        }

        public string GetSceneName()
        {
            return gameObject.scene.name;
        }

        public virtual bool IsPopup()
        {
            return false;
        }

        public virtual bool IsPanel()
        {
            return false;
        }
    }
}
