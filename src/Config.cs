using UnityEngine;

/// <summary>
/// The instance properties wrap static fields, so every Config shares the same values and UI events
/// can bind to them.
/// </summary>
public class Config : MonoBehaviour {

    #region static
    //static values to selecti.e. for instantiated objects

    public static bool s_snapToObjects = false;
    public static bool s_snapToGrid = false;
    public static float s_gridSize = 0.1f;
    public static float s_snappingRange = 0.1f;
    #endregion

    #region public
    
    public bool IsSnapToObjects { get { return s_snapToObjects; } set { s_snapToObjects = value; } }

    public bool IsSnapToGrid { get { return s_snapToGrid; } set { s_snapToGrid = value; } }

    public float GridSize { get { return s_gridSize; } set { s_gridSize = value; } }

    public float SnappingRange { get { return s_snappingRange; } set { s_snappingRange = value; } }

    public void SetSnappingRange(string value )
    {
        // Text that is empty or not a number leaves the range as it was.
        float range;
        if ( float.TryParse( value, out range ) )
            s_snappingRange = range;
    }

    #endregion
}
