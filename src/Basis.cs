/*
 * Sets one axis of this object's local scale at a time, either from a float or from text that is
 * parsed first. Each setter copies localScale, changes one component and writes the whole vector
 * back, so the other two axes keep their values.
 */
using UnityEngine;

public class Basis : MonoBehaviour {

    public void SetScaleX(float val)
    {
        Vector3 scale = transform.localScale;
        scale.x = val;
        transform.localScale = scale;
        Debug.Log(val);
    }

    public void SetScaleY(float val)
    {
        Vector3 scale = transform.localScale;
        scale.y = val;
        transform.localScale = scale;
    }

    public void SetScaleZ(float val)
    {
        Vector3 scale = transform.localScale;
        scale.z = val;
        transform.localScale = scale;
    }


    public void SetScaleX(string val)
    {
        Debug.Log(val);
        float val_float = 0;
        // TryParse uses the current culture; text that fails to parse, such as an empty string,
        // leaves the scale unchanged.
        if(float.TryParse(val, out val_float))
        {
            SetScaleX(val_float);
        }
    }

    public void SetScaleY(string val)
    {
        float val_float = 0;
        if (float.TryParse(val, out val_float))
        {
            SetScaleY(val_float);
        }
    }

    public void SetScaleZ(string val)
    {
        float val_float = 0;
        if (float.TryParse(val, out val_float))
        {
            SetScaleZ(val_float);
        }
    }

    

}
