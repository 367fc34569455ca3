/*
 * Base for UI panels that slide between two anchored positions with a DOTween tween lasting
 * duration seconds.
 */
using UnityEngine;
using DG.Tweening;

public class IntePanel : MonoBehaviour
{
    public Vector3 hidePosition = new Vector2(300, 0);
    public Vector3 showPosition = new Vector2(0, 0);
    public float duration = 0.5f;

    public void Show()
    {
        RectTransform rectTransform = GetComponent<RectTransform>();
        // Killing any running tween first lets Show interrupt a Hide halfway, starting from
        // wherever the panel currently is.
        rectTransform.DOKill();
        rectTransform.DOAnchorPos(showPosition, duration).SetEase(Ease.InQuad);
    }

    public void Hide()
    {
        RectTransform rectTransform = GetComponent<RectTransform>();
        rectTransform.DOKill();
        rectTransform.DOAnchorPos(hidePosition, duration).SetEase(Ease.OutQuad);
    }

    public void ShowOrHide(bool on)
    {
        if (on)
            Show();
        else
            Hide();
    }
}
