/*
 * Holds one float per layer index 0 through 13 in fourteen named fields, with bulk set, add and
 * scale operations and an int indexer over them. The Relative methods and GetLargest pass values
 * through World.LayerToLayerTransform. The Relative methods spread one value given in an origin
 * layer across every layer, and GetLargest brings every layer's value back to layer 0 to compare
 * them. [Serializable] lets Unity store the fields on serialized objects.
 */
using System;
using UnityEngine;

[Serializable]
struct LayerHeights {
	/// <summary>
	/// Named float fields rather than an array keep the struct a plain value type with no heap
	/// array, so copies never share storage; the indexer below is the only index-based access.
	/// </summary>
	public float l_0, l_1, l_2, l_3, l_4, l_5, l_6, l_7, l_8, l_9, l_10, l_11, l_12, l_13;

    public void SetAll (float val) {
        l_0 = l_1 = l_2 = l_3 = l_4 = l_5 = l_6 = l_7 = l_8 = l_9 = l_10 = l_11 = l_12 = l_13 = val;
    }

    /// <summary>
    /// Writes World.LayerToLayerTransform(origin_layer, i, val) into field l_i for each i from 0 to
    /// 13, so every field holds val carried from origin_layer into its own layer.
    /// </summary>
    public void SetAllRelative(float val, int origin_layer = 0) {
        l_0 = World.LayerToLayerTransform(origin_layer, 0, val);
        l_1 = World.LayerToLayerTransform(origin_layer, 1, val);
        l_2 = World.LayerToLayerTransform(origin_layer, 2, val);
        l_3 = World.LayerToLayerTransform(origin_layer, 3, val);
        l_4 = World.LayerToLayerTransform(origin_layer, 4, val);
        l_5 = World.LayerToLayerTransform(origin_layer, 5, val);
        l_6 = World.LayerToLayerTransform(origin_layer, 6, val);
        l_7 = World.LayerToLayerTransform(origin_layer, 7, val);
        l_8 = World.LayerToLayerTransform(origin_layer, 8, val);
        l_9 = World.LayerToLayerTransform(origin_layer, 9, val);
        l_10 = World.LayerToLayerTransform(origin_layer, 10, val);
        l_11 = World.LayerToLayerTransform(origin_layer, 11, val);
        l_12 = World.LayerToLayerTransform(origin_layer, 12, val);
        l_13 = World.LayerToLayerTransform(origin_layer, 13, val);
    }

    public void Add(LayerHeights b) {
        l_0  += b.l_0; l_1  += b.l_1;
        l_2  += b.l_2; l_3  += b.l_3;
        l_4  += b.l_4; l_5  += b.l_5;
        l_6  += b.l_6; l_7  += b.l_7;
        l_8  += b.l_8; l_9  += b.l_9;
        l_10 += b.l_10; l_11 += b.l_11;
        l_12 += b.l_12; l_13 += b.l_13;
    }

    /// <summary>
    /// Applies the same per-layer transform as SetAllRelative, but adds the result to the existing
    /// values, so repeated calls accumulate.
    /// </summary>
    public void AddRelative(float val, int origin_layer = 0) {
        l_0 += World.LayerToLayerTransform(origin_layer, 0, val);
        l_1 += World.LayerToLayerTransform(origin_layer, 1, val);
        l_2 += World.LayerToLayerTransform(origin_layer, 2, val);
        l_3 += World.LayerToLayerTransform(origin_layer, 3, val);
        l_4 += World.LayerToLayerTransform(origin_layer, 4, val);
        l_5 += World.LayerToLayerTransform(origin_layer, 5, val);
        l_6 += World.LayerToLayerTransform(origin_layer, 6, val);
        l_7 += World.LayerToLayerTransform(origin_layer, 7, val);
        l_8 += World.LayerToLayerTransform(origin_layer, 8, val);
        l_9 += World.LayerToLayerTransform(origin_layer, 9, val);
        l_10 += World.LayerToLayerTransform(origin_layer, 10, val);
        l_11 += World.LayerToLayerTransform(origin_layer, 11, val);
        l_12 += World.LayerToLayerTransform(origin_layer, 12, val);
        l_13 += World.LayerToLayerTransform(origin_layer, 13, val);
    }

    /// <summary>
    /// Adds the raw f to every field with no layer transform, unlike AddRelative.
    /// </summary>
    public void Add(float f) {
        l_0 += f; l_1 += f;
        l_2 += f; l_3 += f;
        l_4 += f; l_5 += f;
        l_6 += f; l_7 += f;
        l_8 += f; l_9 += f;
        l_10 += f; l_11 += f;
        l_12 += f; l_13 += f;
    }

    public void Multiply(float f) {
        l_0 *= f; l_1 *= f;
        l_2 *= f; l_3 *= f;
        l_4 *= f; l_5 *= f;
        l_6 *= f; l_7 *= f;
        l_8 *= f; l_9 *= f;
        l_10 *= f; l_11 *= f;
        l_12 *= f; l_13 *= f;
    }

    /// <summary>
    /// Maps each field from its own layer to layer 0 and returns the maximum, so values stored in
    /// different layers are compared on one scale; l_0 is already in layer 0 and goes in untouched.
    /// </summary>
    public float GetLargest() {
        return Mathf.Max(
            l_0,
            World.LayerToLayerTransform(1, 0, l_1),
            World.LayerToLayerTransform(2, 0, l_2),
            World.LayerToLayerTransform(3, 0, l_3),
            World.LayerToLayerTransform(4, 0, l_4),
            World.LayerToLayerTransform(5, 0, l_5),
            World.LayerToLayerTransform(6, 0, l_6),
            World.LayerToLayerTransform(7, 0, l_7),
            World.LayerToLayerTransform(8, 0, l_8),
            World.LayerToLayerTransform(9, 0, l_9),
            World.LayerToLayerTransform(10, 0, l_10),
            World.LayerToLayerTransform(11, 0, l_11),
            World.LayerToLayerTransform(12, 0, l_12),
            World.LayerToLayerTransform(13, 0, l_13)
        );
    }

    public override string ToString() {
        return $"l_0: {l_0}, l_1: {l_1}, l_2: {l_2}, l_3: {l_3}, l_4: {l_4}, l_5: {l_5}, l_6: {l_6}, l_7: {l_7}, l_8: {l_8}, l_9: {l_9}, l_10: {l_10}, l_11: {l_11}, l_12: {l_12}, l_13: {l_13}";
    }

    /// <summary>
    /// A new struct already has every field at zero, so SetAll(0) only makes that explicit.
    /// </summary>
    public static LayerHeights Create() {
        var lh = new LayerHeights();
        lh.SetAll(0);
        return lh;
    }

    /// <summary>
    /// Index 0 to 13 selects l_0 to l_13. Any other index, negative or above 13, falls to the
    /// default case and reads or writes l_0 without throwing, so this[20] = 5 overwrites l_0.
    /// </summary>
    public float this[int index] {
        get {
            switch (index) {
            case 0: return l_0;
            case 1: return l_1;
            case 2: return l_2;
            case 3: return l_3;
            case 4: return l_4;
            case 5: return l_5;
            case 6: return l_6;
            case 7: return l_7;
            case 8: return l_8;
            case 9: return l_9;
            case 10: return l_10;
            case 11: return l_11;
            case 12: return l_12;
            case 13: return l_13;
            default: return l_0;
            }
        }

        set {
            switch (index) {
            case 0: l_0 = value; break;
            case 1: l_1 = value; break;
            case 2: l_2 = value; break;
            case 3: l_3 = value; break;
            case 4: l_4 = value; break;
            case 5: l_5 = value; break;
            case 6: l_6 = value; break;
            case 7: l_7 = value; break;
            case 8: l_8 = value; break;
            case 9: l_9 = value; break;
            case 10: l_10 = value; break;
            case 11: l_11 = value; break;
            case 12: l_12 = value; break;
            case 13: l_13 = value; break;
            default: l_0 = value; break;
            }
        }
    }
}
