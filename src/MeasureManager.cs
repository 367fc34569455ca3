/*
 * Shows the width, height and depth of the current selection as three world-space text labels.
 * Each LateUpdate first hides all labels. If measuring is on and something is selected, it unites
 * the selected hierarchies into one oriented box and places each label just outside a face with
 * the size in centimetres. AddMeasure and DestroyMeasures create and remove separate tagged labels
 * rather than using the three fields.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using TMPro;
using RLD;

public class MeasureManager : MonoBehaviour
{
    [Header("Obiekty wyświetlające wymiary")]
    public TextMeshPro measureX;
    public TextMeshPro measureY;
    public TextMeshPro measureZ;

    private bool showMeasures = false;
    public bool ShowMeasures { get { return showMeasures; } set { showMeasures = value; } }

    void LateUpdate()
    {
        RecreateMeasures(MonoSingleton<RTObjectSelection>.Get.SelectedObjects);
    }

    void RecreateMeasures(List<GameObject> selectedObjects)
    {
        ClearMeasures();
        if (!showMeasures)
        {
            return;
        }

        if (selectedObjects.Count <= 0)
        {
            return;
        }

        // Objects without valid bounds are skipped. If none has bounds, the box stays invalid and
        // the labels stay hidden.
        OBB obb = CalcHierarchyCollectionWorldOBB(selectedObjects);
        if (!obb.IsValid)
        {
            return;
        }

        // Each label is pushed past a face along the box's own axes: X goes 0.05 beyond the
        // negative look face, Y goes 0.1 above the top and Z goes 0.05 beyond the negative right
        // face.
        Vector3 measureXPos = obb.Center - (obb.Extents.z + 0.05f) * obb.Look;
        Vector3 measureYPos = obb.Center + (obb.Extents.y + 0.1f) * obb.Up;
        Vector3 measureZPos = obb.Center - (obb.Extents.x + 0.05f) * obb.Right;


        RefreshMeasure(measureX, obb.Size.x, measureXPos, obb.Rotation * Quaternion.Euler(0, 0, 0));
        RefreshMeasure(measureY, obb.Size.y, measureYPos, obb.Rotation * Quaternion.Euler(0, 0, 0));
        // The depth label is turned 90 degrees about the box's own up axis so its text runs along
        // the depth edge.
        RefreshMeasure(measureZ, obb.Size.z, measureZPos, obb.Rotation * Quaternion.Euler(0, 90, 0));
    }

    public OBB CalcHierarchyCollectionWorldOBB(List<GameObject> roots)
    {
        // Starts invalid so the first valid box is taken as it is and only later ones are
        // encapsulated into it.
        OBB unionOBB = OBB.GetInvalid();

        foreach (GameObject r in roots)
        {
            OBB theOBB = ObjectBounds.CalcHierarchyWorldOBB(r, ObjectBounds.DefaultQConfig);
            if (theOBB.IsValid)
            {
                if (unionOBB.IsValid)
                {
                    unionOBB.Encapsulate(theOBB);
                }
                else
                {
                    unionOBB = theOBB;
                }
            }
        }

        return unionOBB;
    }

    void ClearMeasures()
    {
        measureX.SetText("");
        measureY.SetText("");
        measureZ.SetText("");

        measureX.gameObject.SetActive(false);
        measureY.gameObject.SetActive(false);
        measureZ.gameObject.SetActive(false);
    }

    void RefreshMeasure(TextMeshPro measure, float val, Vector3 position, Quaternion rotation)
    {
        measure.transform.position = position;
        measure.transform.rotation = rotation;
        // Sizes are read as metres, so a size of 0.456 becomes "45.6 cm".
        measure.SetText((val * 100).ToString("F1") + " cm");
        measure.gameObject.SetActive(true);
    }


    void DestroyMeasures()
    {
        foreach (GameObject go in GameObject.FindGameObjectsWithTag("Measure"))
        {
            GameObject.Destroy(go);
        }
    }

    void AddMeasure(float val, Vector3 position, Quaternion rotation, Color color)
    {
        GameObject go = new GameObject("measure");
        go.tag = "Measure";
        go.transform.position = position;
        go.transform.rotation = rotation;
        TextMeshPro tmp = go.AddComponent<TextMeshPro>();
        tmp.autoSizeTextContainer = true;
        tmp.fontSize = 2f;
        tmp.alignment = TextAlignmentOptions.Center;
        tmp.enableWordWrapping = false;
        tmp.faceColor = color;
        tmp.outlineColor = Color.black;
        tmp.outlineWidth = 0.1f;
        tmp.SetText((val * 100).ToString("F1") + " cm");
    }
}
