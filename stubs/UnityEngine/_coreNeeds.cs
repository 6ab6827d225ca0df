// Stands in for the Unity engine: LayerMask (missing from the stand-in after the merge of the engine branches).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        // Unity's built-in layer names; any other name gets the next free user layer (8..31).
        static readonly List<string> s_Layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

        public int value { get; set; }

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { value = intVal }; }

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            lock (s_Layers)
            {
                int layer = s_Layers.IndexOf(layerName);
                if (layer < 0 && s_Layers.Count < 32) { s_Layers.Add(layerName); layer = s_Layers.Count - 1; }
                return layer;
            }
        }
    }
}
