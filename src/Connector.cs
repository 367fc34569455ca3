/*
 * Marks a connection point as taken while a trigger collider that carries a Connector with the
 * same model string overlaps it. It also draws editor gizmos showing the shape of the connection.
 * The free flag is reset to true at every physics step and set back to false by trigger callbacks
 * from a matching connector, so it reflects only current overlaps. When the object is selected, it
 * draws a circle of helperRadius plus a triangle or square pattern around the transform's forward
 * axis.
 */
using UnityEngine;

public class Connector : MonoBehaviour {

    [Tooltip("Tylko polaczenia tego samego typu beda ze soba parowane")]
    public string model = "qs";    //type of arm
    /// <summary>
    /// Recomputed every physics step, so any value written from outside is overwritten on the next
    /// step.
    /// </summary>
    [HideInInspector]
    public bool free = true;

    #region Connecting


    private bool IsMatchCollider(Collider other)
    {
        Connector otherConnector = other.GetComponent<Connector>();
        // Colliders without a Connector never count as a match.
        if( otherConnector == null )
        {
            return false;
        }
        return IsMatch( otherConnector );
    }

    public bool IsMatch(Connector otherConnector)
    {
        // Matching is exact, case-sensitive string equality, so two connectors left at the default
        // model match each other.
        if (otherConnector.model != model)
        {
            return false;
        }
        return true;
    }

    void OnTriggerEnter(Collider other)
    {
        if( IsMatchCollider( other ) )
        {
            free = false;
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (IsMatchCollider(other))
        {
            free = false;
        }
    }

    void OnTriggerExit(Collider other)
    {
        // Any collider leaving frees this connector, matching or not. If a matching collider still
        // overlaps, the next OnTriggerStay sets free back to false.
        free = true;
    }

    private void FixedUpdate()
    {
        // Unity runs FixedUpdate before the physics step's trigger callbacks, so free starts each
        // step true and ends it false only if a matching connector was reported.
        free = true;
    }
    #endregion

    #region Gizmos
    public enum Helpers
    {
        /// <summary>
        /// The numeric values equal the number of corners of the helper shape; none draws nothing.
        /// </summary>
        none = 0,
        tri = 3,
        quad = 4,
    }

    [Header("Helpers")]
    public Helpers helperType = Helpers.tri;
    [Tooltip("Promien okregu wpisanego w ksztalt polaczenia")]
    public float helperRadius = 0.14f;
    [Tooltip("Rozmiary malego kolka w helperze")]
    public float helperSize = 0.05f;

    void OnDrawGizmosSelected()
    {
        switch( helperType )
        {
            case Helpers.tri:
                DrawCirc();
                DrawTri();
                break;
            case Helpers.quad:
                DrawCirc();
                DrawQuad();
                break;
        }
    }

    void DrawCirc()
    {
        Gizmos.color = new Color( 1.0f, 0.2f, 0f, 1 );
        float theta = 0;
        Vector3 lastPos = RadiusPosition(theta);
        // Stepping theta by 0.1 radians gives about 63 segments; the last DrawLine closes the gap
        // from the final step back to angle 0.
        for ( theta = 0.1f; theta < 2 * Mathf.PI; theta += 0.1f )
        {
            Gizmos.DrawLine(lastPos, RadiusPosition(theta));
            lastPos = RadiusPosition(theta);
        }
        Gizmos.DrawLine(lastPos, RadiusPosition(0));
    }

    Vector3 RadiusPosition(float theta)
    {
        float x = helperRadius * Mathf.Cos(theta);
        float y = helperRadius * Mathf.Sin(theta);
        // The circle lies in the plane of the transform's right and up axes, centred on its
        // position.
        return transform.position +  x*transform.right + y*transform.up;
    }

    void DrawTri()
    {
        Gizmos.color = Color.yellow;
        Vector3 p1 = transform.up * helperRadius;
        // Rotating p1 by plus and minus 120 degrees about forward gives three points evenly spaced
        // on the circle, joined to the centre and to each other.
        Vector3 p2 = Quaternion.AngleAxis( -120, transform.forward ) * p1;
        Vector3 p3 = Quaternion.AngleAxis( 120, transform.forward ) * p1;

        Gizmos.DrawLine( transform.position, transform.position + p1 );
        Gizmos.DrawLine( transform.position, transform.position + p2 );
        Gizmos.DrawLine( transform.position, transform.position + p3 );
        Gizmos.DrawLine( transform.position + p1, transform.position + p2 );
        Gizmos.DrawLine( transform.position + p1, transform.position + p3 );
        Gizmos.DrawLine( transform.position + p2, transform.position + p3 );

        Gizmos.DrawWireSphere( transform.position + p1, helperSize );
        Gizmos.DrawWireSphere( transform.position + p2, helperSize );
        Gizmos.DrawWireSphere( transform.position + p3, helperSize );
    }

    void DrawQuad()
    {
        Gizmos.color = Color.yellow;
        Vector3 p1 = transform.up * helperRadius;
        // These four points sit at 45 and 135 degrees either side of up, the corners of a square
        // inscribed in the circle. p1 itself is not drawn.
        Vector3 p2 = Quaternion.AngleAxis( -135, transform.forward ) * p1;
        Vector3 p3 = Quaternion.AngleAxis( -45, transform.forward ) * p1;
        Vector3 p4 = Quaternion.AngleAxis( 45, transform.forward ) * p1;
        Vector3 p5 = Quaternion.AngleAxis( 135, transform.forward ) * p1;

        Gizmos.DrawLine( transform.position, transform.position + p2 );
        Gizmos.DrawLine( transform.position, transform.position + p3 );
        Gizmos.DrawLine( transform.position, transform.position + p4 );
        Gizmos.DrawLine( transform.position, transform.position + p5 );

        Gizmos.DrawWireSphere( transform.position + p2, helperSize );
        Gizmos.DrawWireSphere( transform.position + p3, helperSize );
        Gizmos.DrawWireSphere( transform.position + p4, helperSize );
        Gizmos.DrawWireSphere( transform.position + p5, helperSize );
    }

    #endregion
}
