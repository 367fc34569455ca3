/*
 * Fades the CanvasGroup on this object in or out with DOTween and keeps a four-state job value so
 * FadeSwap can pick the opposite direction, even while a fade is still running. FadeIn and FadeOut
 * set the in-progress state first. When a tween completes, its callback sets the final state,
 * fires onShow or onHide and switches raycast blocking.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;

public class CanvasGroupEffects : MonoBehaviour {

    public float durationIn = 0.5f;
    public Ease easeIn = Ease.InQuad;
    public float durationOut = 0.5f;
    public Ease easeOut = Ease.OutQuad;

    public UnityEvent onShow;
    public UnityEvent onHide;

    enum JOBS
    {
        showing,
        show,
        hiding,
        hide
    }

    JOBS job = JOBS.show;
    
    private void Start()
    {
        CanvasGroup group = GetComponent<CanvasGroup>();
        if( group )
        {
            if (group.alpha > 0)
                job = JOBS.show;
            else
                job = JOBS.hide;
        }
    }

    void FadeTo( float val, float duration, Ease ease )
    {
        CanvasGroup group = GetComponent<CanvasGroup>();

        if ( group )
        {
            // Killing the group's tweens first lets a new fade replace one in progress; the killed
            // tween does not complete, so job keeps the new in-progress state.
            DOTween.Kill( group );
            
            group.DOFade( val, duration ).SetEase( ease )
                .OnStart( () =>
                {
                    // Activating the object at tween start lets a fade-in show a deactivated
                    // object; fading out never deactivates it.
                    gameObject.SetActive( true );
                })
                .OnComplete( () =>
                {
                    if ( val <= 0 )
                    {
                        job = JOBS.hide;
                        onHide.Invoke();
                        group.blocksRaycasts = false;
                    }
                    else
                    {
                        job = JOBS.show;
                        onShow.Invoke();
                        group.blocksRaycasts = true;
                    }
                 }
                );

        }
    }

    public void FadeIn()
    {
        job = JOBS.showing;
        FadeTo( 1f, durationIn, easeIn );
    }

    public void FadeOut()
    {
        job = JOBS.hiding;
        FadeTo( 0f, durationOut, easeOut );
    }

    public void FadeSwap()
    {
        switch(job)
        {
            // A hidden or hiding group fades in; a shown or showing group fades out.
            case JOBS.hide: case JOBS.hiding:
                FadeIn();
                break;
            default:
                FadeOut();
                break;
        }
    }

    
}
