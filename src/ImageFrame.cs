/*
 * Picture frame whose material shows an image that a child handle object pans and zooms. On wake
 * it tags itself and finds or builds the handle. Each LateUpdate then turns the handle's local
 * scale and position into the material's texture scale and offset, so moving the handle moves the
 * image. Clear and SetImage swap the texture, and Reset puts the handle and the tiling back to
 * identity.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using RLD;

public class ImageFrame : MonoBehaviour
{
    [Tooltip("Zdjecie uzywane dla pustej ramki")]
    public Texture2D voidTexture;

    [Tooltip("Nazwa tej ramki")]
    public string title = "Front";

    public float textureOffsetFactor = 1f;

    ImageHandle handle;

    void Awake()
    {
        gameObject.tag = "ImageFrame";

        handle = GetComponentInChildren<ImageHandle>();
        if (!handle)
        {
            CreateHandle();
        }
    }

    void CreateHandle()
    {
        // A frame nested directly under another frame builds no handle of its own.
        ImageFrame parentFrame = transform.parent ? transform.parent.GetComponent<ImageFrame>() : null;
        if (parentFrame)
        {
            return;
        }

        // The handle is a copy of this object kept in place under it. The copy's Awake runs during
        // Instantiate, finds this frame as its parent and returns at the check above, so the
        // cloning does not repeat. The copy's ImageFrame and MeshRenderer are then removed, so
        // only the copied tag, layer change and other components remain.
        GameObject go = GameObject.Instantiate(gameObject, transform, true);
        go.layer = LayerMask.NameToLayer("Mellavio Handle");
        ImageFrame imageFrame = go.GetComponent<ImageFrame>();
        if (imageFrame)
        {
            GameObject.Destroy(imageFrame);
        }

        MeshRenderer mr = go.GetComponent<MeshRenderer>();
        if (mr)
        {
            GameObject.Destroy(mr);
        }

        handle = go.AddComponent<ImageHandle>();
    }

    public void Clear()
    {
        GetComponent<Renderer>().material.mainTexture = voidTexture;
    }

    public void SetImage(Texture2D tex)
    {
        GetComponent<Renderer>().material.mainTexture = tex;
    }

    public void Reset()
    {
        GetComponent<Renderer>().material.mainTextureScale = Vector2.one;
        GetComponent<Renderer>().material.mainTextureOffset = Vector2.zero;
        handle.Reset();
    }

    void LateUpdate()
    {
        if (!handle)
        {
            Debug.LogError("Brakuje HANDLE w " + this.name);
            return;
        }

        Vector2 scale = Vector2.one;

        // Texture tiling is the inverse of handle scale: a handle scaled to 2 gives tiling 0.5,
        // showing half of the texture stretched over the frame.
        scale.x = 1f / handle.transform.localScale.x;
        scale.y = 1f / handle.transform.localScale.y;

        Material myMaterial = GetComponent<Renderer>().material;
        if (myMaterial)
        {
            myMaterial.mainTextureScale = scale;
        }

        Vector2 textureOffset = Vector2.zero;

        // Offset follows the handle position, weighted by tiling and divided by the factor. With
        // factor 2, scale 0.5 and handle x 0.2, the x offset is 0.5/2 + 0.2/2*0.5 = 0.3. The y
        // offset subtracts the position term instead of adding it.
        textureOffset.x = (1f - scale.x) / textureOffsetFactor + handle.transform.localPosition.x / textureOffsetFactor * scale.x;
        textureOffset.y = (1f - scale.y) / textureOffsetFactor - handle.transform.localPosition.y / textureOffsetFactor * scale.y;

        GetComponent<Renderer>().material.mainTextureOffset = textureOffset;
    }


}
