/*
 * Side panel that mirrors the selected image frame. It listens to the selection helper's static
 * frame events, copies the frame's title into a text field and shows the frame's current texture
 * as a UI sprite. Selecting a frame slides the panel in and selecting nothing slides it out, while
 * a change to the frame only refreshes the content.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class BrandPanel : IntePanel
{
    /// <summary>
    /// Frame last reported by either event. It is null after a deselect, which makes Refresh return
    /// without touching the UI.
    /// </summary>
    private ImageFrame currentFrame;
    private Sprite sprite;

    [Tooltip("Pole tytułu danej ramki")]
    public Text title;
    [Tooltip("Pole zdjecia uzytego w ramce")]
    public Image image;

    void Start()
    {
        RTObjectSelectionHelper.ImageFrameSelected += OnImageFrameSelected;
        RTObjectSelectionHelper.ImageFrameChanged += OnImageFrameChanged;
    }

    void OnDestroy()
    {
        RTObjectSelectionHelper.ImageFrameSelected -= OnImageFrameSelected;
        RTObjectSelectionHelper.ImageFrameChanged -= OnImageFrameChanged;
    }

    void OnImageFrameSelected(ImageFrame frame)
    {
        currentFrame = frame;
        Refresh();
        if (frame)
        {
            Show();
        }
        else
        {
            Hide();
        }
    }

    void OnImageFrameChanged(ImageFrame frame)
    {
        currentFrame = frame;
        Refresh();
    }

    void Refresh()
    {
        if (!currentFrame) return;

        title.text = currentFrame.title;

        Texture tex = currentFrame.GetComponent<Renderer>().material.mainTexture;
        // Makes a new sprite on every refresh and destroys the one before; the cast requires the
        // frame texture to be a Texture2D.
        if (sprite)
            Destroy(sprite);
        image.sprite = sprite = Sprite.Create((Texture2D)tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
    }
}
