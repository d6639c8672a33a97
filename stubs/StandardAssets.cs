// Stand-in for two of Unity's Standard Assets: the vignette image effect (a value holder; nothing is
// rendered here) and the cross-platform input manager's registry of virtual axis names.
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class VignetteAndChromaticAberration : MonoBehaviour
    {
        public float intensity;
    }
}

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        static readonly Dictionary<string, VirtualAxis> axes = new Dictionary<string, VirtualAxis>();

        public static void RegisterVirtualAxis(VirtualAxis axis)
        {
            if (axes.ContainsKey(axis.name)) Debug.LogError("There is already a virtual axis named " + axis.name + " registered.");
            else axes.Add(axis.name, axis);
        }

        public class VirtualAxis
        {
            public string name { get; private set; }

            public VirtualAxis(string name) { this.name = name; }

            public void Remove()
            {
                if (axes.TryGetValue(name, out VirtualAxis a) && a == this) axes.Remove(name);
            }
        }
    }
}
