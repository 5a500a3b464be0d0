// Stand-in for the packages TextMesh Pro (TMPro), Standard Assets CrossPlatformInput and ThirdPersonCamera.
using System.Collections.Generic;
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic { public string text = ""; }
}

namespace UnityStandardAssets.CrossPlatformInput
{
    // On-screen controls and the host give input here; a button pressed between frames is down throughout the next frame.
    public static class CrossPlatformInputManager
    {
        static Dictionary<string, float> axes = new Dictionary<string, float>();
        static HashSet<string> pressed = new HashSet<string>(), down = new HashSet<string>();

        public static float GetAxis(string name) => axes.TryGetValue(name, out var v) ? v : 0;
        public static void SetAxis(string name, float value) => axes[name] = value;
        public static bool GetButtonDown(string name) => down.Contains(name);
        public static void SetButtonDown(string name) => pressed.Add(name);
        // A press counts only in its frame, so letting go changes nothing that the scripts read.
        public static void SetButtonUp(string name) { }

        internal static void NewFrame() { down = pressed; pressed = new HashSet<string>(); }
        internal static void EndFrame() => down.Clear();
        internal static void Reset() { axes.Clear(); pressed.Clear(); down.Clear(); }
    }
}

namespace ThirdPersonCamera
{
    public class Follow : MonoBehaviour { public Vector3 tiltVector; }
    public class CameraController : MonoBehaviour { public float desiredDistance; }
}
