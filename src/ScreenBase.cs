/*
 * Show activates the screen, then calls AfterShow. Hide deactivates it, notifies ScreensManager
 * and then runs the optional one-shot callback.
 */
using System;
using UnityEngine;

public class ScreenBase : MonoBehaviour
{
    public virtual void Show()
    {
        onHideEnd = null;
        gameObject.SetActive(true);
        AfterShow();
    }
    public virtual void Hide(Action onHideEndCallback = null)
    {
        onHideEnd = onHideEndCallback;
        gameObject.SetActive(false);
        ScreensManager.OnHidedScreen(this);
        if (onHideEnd != null)
        {
            onHideEnd();
            onHideEnd = null;
        }
    }
    public virtual void Init()
    { }
    protected virtual void AfterShow()
    { }

    public bool IsVisible()
    {
        return gameObject.activeSelf;
    }

    /// <summary>
    /// Holds the Hide callback only while Hide runs; Show clears it.
    /// </summary>
    private Action onHideEnd;

}
