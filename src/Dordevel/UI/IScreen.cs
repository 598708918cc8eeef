/*
 * Declares a screen contract covering setup, showing with arguments, normal and instant hiding,
 * back-button handling, and queries about its scene and kind.
 */
using System;

namespace Dordevel.UI
{
    public interface IScreen
    {
        void Init();
        void Show(object[] args);
        void Return();
        void Hide(Action onHideCallback);
        void Hide();
        void OnBackPressed();
        void InstantShow();
        void InstantHide();
        string GetSceneName();
        bool IsPopup();
        bool IsPanel();
    }
}
