/*
 * Base for windows that slide in and out. Initialize stores the resting local position once, parks
 * the window offscreen and deactivates it. Show(true) activates the window and its children, then
 * a coroutine on Stax slides it to rest, shows the children and calls back. Show(false) first
 * hides every child window, and only after the last one reports back slides this one out,
 * deactivates it and calls back. Asking for the state the window is already in just invokes the
 * callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WindowUI : MonoBehaviour
{
    public List<WindowUI> m_ChildWindows = new List<WindowUI>();

    private int m_childrenHiding;
    private bool m_bIsShowing;
    private bool m_bInitialized = false;

    public float AnimationTime = 0.25f;
    public Vector3 offscreenStartPosition = new Vector3(-1000, 0, 0);
    public Vector3 offscreenEndPosition = new Vector3(-1000, 0, 0);

    Vector3 initialPosition = Vector3.zero;

    virtual public void Initialize()
    {
        // The guard makes sure the resting position is captured only once; capturing it again
        // after a move would store the offscreen position.
        if (m_bInitialized)
        {
            return;
        }
        this.initialPosition = gameObject.transform.localPosition;
        m_bInitialized = true;
        gameObject.transform.localPosition = initialPosition + offscreenStartPosition;
        gameObject.SetActive(false);
    }

    virtual public void Show(bool show, Action onComplete = null)
    {
        if (show && !m_bIsShowing)
        {
            Stax.Get().m_analytics.OnWindowShown(this.gameObject.name);
            m_bIsShowing = true;
            OnShowStart();
            Stax.Get().StartCoroutine(ShowAnim(onComplete));
        }
        else if (!show && m_bIsShowing)
        {
            // The counter is set before any child hides, since an already hidden child calls back
            // at once and OnChildHidden decrements it.
            m_childrenHiding = m_ChildWindows.Count;
            if (m_childrenHiding > 0)
            {
                foreach (WindowUI child in m_ChildWindows)
                {
                    child.Hide(() => { OnChildHidden(onComplete); });
                }
            }
            else
            {
                OnChildHidden(onComplete);
            }
        }
        else
        {
            if (onComplete != null)
            {
                onComplete();
            }
        }
    }

    public void Show(Action onComplete = null)
    {
        Show(true, onComplete);
    }

    public void Hide(Action onComplete = null)
    {
        Show(false, onComplete);
    }

    virtual public void Close()
    {
        Hide();
    }

    virtual public void OnShowStart()
    {
        Initialize();

        gameObject.SetActive(true);
        gameObject.transform.localPosition = initialPosition + offscreenEndPosition;
        foreach (WindowUI child in m_ChildWindows)
        {
            child.OnShowStart();
        }
    }

    virtual public void OnShowComplete()
    {
        foreach (WindowUI child in m_ChildWindows)
        {
            child.Show(true);
        }
    }

    void OnChildHidden(Action onComplete)
    {
        m_childrenHiding--;
        // With no children the count drops from 0 to -1, which still passes this test.
        if (m_childrenHiding <= 0)
        {
            OnHideStart();
            Stax.Get().StartCoroutine(HideAnim(onComplete));
        }
    }

    virtual public void OnHideStart()
    {
        Initialize();

        // Clearing the flag at the start of the hide lets a Show during the slide-out begin a new
        // show.
        m_bIsShowing = false;

        gameObject.transform.localPosition = initialPosition + offscreenStartPosition;
        foreach (WindowUI child in m_ChildWindows)
        {
            child.OnHideStart();
        }
    }

    virtual public void OnHideComplete()
    {
        gameObject.SetActive(false);
    }


    IEnumerator ShowAnim(Action onComplete)
    {
        float animTime = AnimationTime;
        Vector3 endPosition = this.initialPosition;
        Vector3 startPosition = endPosition + offscreenStartPosition;

        Stax.Get().m_audioManager.Play(AudioManager.AudioTrigger.WindowShow);

        yield return new WaitForEndOfFrame();

        while (animTime > 0.0f)
        {
            animTime -= Time.deltaTime;

            // For example, an AnimationTime of 0.25 with 0.1 s elapsed gives 0.4. The last frame
            // can exceed 1, which Vector3.Lerp clamps to the end position.
            float percent = 1.0f - (animTime / AnimationTime);
            gameObject.transform.localPosition = Vector3.Lerp(startPosition, endPosition, percent);
            yield return new WaitForEndOfFrame();
        }

        OnShowComplete();
        if(onComplete != null)
        {
            onComplete();
        }
    }

    IEnumerator HideAnim(Action onComplete)
    {
        float animTime = AnimationTime;
        Vector3 startPosition = this.initialPosition;
        Vector3 endPosition = startPosition + offscreenEndPosition;

        Stax.Get().m_audioManager.Play(AudioManager.AudioTrigger.WindowHide);

        while (animTime > 0.0f && !m_bIsShowing)
        {
            animTime -= Time.deltaTime;

            float percent = 1.0f - (animTime / AnimationTime);
            gameObject.transform.localPosition = Vector3.Lerp(startPosition, endPosition, percent);
            yield return new WaitForEndOfFrame();
        }

        // A Show during the slide-out takes over: the window stays up and this hide is dropped.
        if (m_bIsShowing)
        {
            yield break;
        }

        OnHideComplete();
        if (onComplete != null)
        {
            onComplete();
        }
    }

    void Awake()
    {
        this.Initialize();
    }

    void Start()
    {
    }

    void Update ()
    {
	}
}
