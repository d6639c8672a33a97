/*
 * Applies a serialized sorting layer name and order to every Renderer on its GameObject, both in
 * play mode and in the editor. The property setters push values to the renderers. Awake and
 * OnValidate re-run the setters with the serialized fields so that inspector edits take effect
 * immediately.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
[ExecuteInEditMode]
public class SortingLayer : MonoBehaviour
{
    [SortingLayer]
    [SerializeField]
    private string layerName = "Default";

    [SerializeField]
    private int orderInLayer = 0;

    private Renderer _renderer;

    public string LayerName
    {
        get { return layerName; }
        set
        {
            layerName = value;
            foreach (Renderer renderer in GetComponents<Renderer>())
            {
                renderer.sortingLayerName = layerName;
            }
        }
    }

    public int OrderInLayer
    {
        get { return orderInLayer; }
        set
        {
            orderInLayer = value;
            foreach (Renderer renderer in GetComponents<Renderer>())
            {
                renderer.sortingOrder = orderInLayer;
            }
        }
    }

    private void Awake()
    {
        LayerName = layerName;
        OrderInLayer = orderInLayer;
    }

    private void OnValidate()
    {
        LayerName = layerName;
        OrderInLayer = orderInLayer;
    }
}

/// <summary>
/// A marker attribute with no members, placed on layerName.
/// </summary>
class SortingLayerAttribute : PropertyAttribute { }
