// Stand-in for Unity's input, screen and camera: the host sets the mouse, touches and keys that the
// scripts read each frame; the camera maps screen points to the world with a 60 degree field of view.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode { Escape }

    public enum TouchPhase { Began, Ended }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    public static class Input
    {
        public static Vector3 mousePosition;
        public static Touch[] touches = new Touch[0];
        // Set by the host: the left button held, and the keys down for this frame.
        public static bool mouseHeld;
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static bool wasHeld;
        private static Vector3 lastMousePosition;

        public static Touch GetTouch(int index) => touches[index];

        public static bool GetMouseButton(int button) => mouseHeld;

        public static bool GetMouseButtonDown(int button) => mouseHeld && !wasHeld;

        public static bool GetMouseButtonUp(int button) => !mouseHeld && wasHeld;

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

        // "Mouse X": this frame's horizontal movement, at Unity's default sensitivity of 0.1.
        public static float GetAxis(string axisName) => (mousePosition.x - lastMousePosition.x) * 0.1f;

        internal static void EndFrame()
        {
            wasHeld = mouseHeld;
            lastMousePosition = mousePosition;
            keysDown.Clear();
        }

        internal static void Reset()
        {
            mouseHeld = false;
            EndFrame();
            touches = new Touch[0];
        }
    }

    public static class Screen
    {
        public const int width = 1080, height = 1920;
    }

    public class Camera : Component
    {
        public static Camera main => Engine.scene.Where(g => g.tag == "MainCamera" && g.activeInHierarchy)
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unit = 2 * position.z * MathF.Tan(MathF.PI / 6) / Screen.height;
            return transform.position + transform.rotation * new Vector3((position.x - Screen.width / 2f) * unit, (position.y - Screen.height / 2f) * unit, position.z);
        }
    }
}
