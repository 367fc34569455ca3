/*
 * Holds a reference to a UI toggle for snapping and has no behaviour of its own.
 */
using UnityEngine;
using RLD;
using UnityEngine.UI;

public class RTSnapHelper : MonoBehaviour
{
    public Toggle snapToggle;

   
}
