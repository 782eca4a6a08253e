// Stand-in for the Unity engine (UnityEngine): layer names; a project layer ("gui") gets the next free user layer (8..31) when first named.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        private static readonly Dictionary<string, int> layers_ = new Dictionary<string, int>
        {
            { "Default", 0 },
            { "TransparentFX", 1 },
            { "Ignore Raycast", 2 },
            { "Water", 4 },
        };
        private static int nextUserLayer_ = 8;

        public static int NameToLayer(string layerName)
        {
            int layer;
            if (layerName == null)
            {
                return -1;
            }
            if (layers_.TryGetValue(layerName, out layer))
            {
                return layer;
            }
            if (nextUserLayer_ > 31)
            {
                return -1;
            }
            layer = nextUserLayer_++;
            layers_[layerName] = layer;
            return layer;
        }
    }
}
