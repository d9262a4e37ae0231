// Stand-in for UnityEngine's Input, Touch, TouchPhase and KeyCode (the engine is not here): the host
// sets one finger and key presses for a frame (SetTouch/ClearTouches/PressKey); the mouse mirrors it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static Touch? touch;
        static readonly HashSet<KeyCode> pending = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();

        /// <summary>
        /// Setting this to false changes nothing in this stub, because the mouse members below
        /// always follow the finger. In Unity, false stops touches from producing mouse input.
        /// </summary>
        public static bool simulateMouseWithTouches { get; set; } = true;
        /// <summary>
        /// Ignored here: at most one touch ever exists, whatever this holds. In Unity, false limits
        /// input to one touch.
        /// </summary>
        public static bool multiTouchEnabled { get; set; } = true;
        public static int touchCount => touch.HasValue ? 1 : 0;
        public static Touch[] touches => touch.HasValue ? new[] { touch.Value } : new Touch[0];
        public static Touch GetTouch(int index)
        {
            if (index != 0 || !touch.HasValue) throw new ArgumentException("Index out of bounds.");
            return touch.Value;
        }
        public static Vector3 mousePosition { get; private set; }
        public static bool GetMouseButton(int button) => button == 0 && touch.HasValue && touch.Value.phase != TouchPhase.Ended && touch.Value.phase != TouchPhase.Canceled;
        public static bool GetMouseButtonDown(int button) => button == 0 && touch.HasValue && touch.Value.phase == TouchPhase.Began;
        public static bool GetMouseButtonUp(int button) => button == 0 && touch.HasValue && touch.Value.phase >= TouchPhase.Ended;
        /// <summary>
        /// Reads the same set as GetKeyDown, so in this stub it is true only in the one frame after
        /// PressKey. In Unity, GetKey stays true in every frame while the key is held.
        /// </summary>
        public static bool GetKey(KeyCode key) => down.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool GetKey(string name) => GetKey(Code(name));
        public static bool GetKeyDown(string name) => GetKeyDown(Code(name));
        public static bool GetKeyUp(string name) => GetKeyUp(Code(name));
        static KeyCode Code(string name)
        {
            if (name.Length == 1 && char.IsLetter(name[0])) return KeyCode.A + (char.ToLowerInvariant(name[0]) - 'a');
            if (name.Length == 1 && char.IsDigit(name[0])) return KeyCode.Alpha0 + (name[0] - '0');
            if (name == "enter") return KeyCode.Return;
            if (Enum.TryParse(name, true, out KeyCode k)) return k;
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }

        /// <summary>Host: the one finger (id 0) at a screen point in the given phase, from the next frame on.</summary>
        public static void SetTouch(Vector2 position, TouchPhase phase)
        {
            var prev = touch.HasValue && phase != TouchPhase.Began ? touch.Value.position : position;
            // tapCount is always 1 here, while Unity counts repeated quick taps.
            touch = new Touch { fingerId = 0, position = position, deltaPosition = position - prev, deltaTime = EngineHost.frameDelta, tapCount = 1, phase = phase };
            mousePosition = position;
        }
        /// <summary>Host: lifts the finger without an Ended phase.</summary>
        public static void ClearTouches() => touch = null;
        /// <summary>Host: the key is down (and held) for the next frame only.</summary>
        public static void PressKey(KeyCode key) => pending.Add(key);

        internal static void BeginFrame()
        {
            up.Clear(); up.UnionWith(down); down.Clear(); down.UnionWith(pending); pending.Clear();
            up.ExceptWith(down);
        }
        // After each frame the touch moves on as a device reports it: Began/Moved -> Stationary, Ended -> gone.
        internal static void EndFrame()
        {
            if (!touch.HasValue) return;
            var t = touch.Value;
            if (t.phase >= TouchPhase.Ended) touch = null;
            else { t.phase = TouchPhase.Stationary; t.deltaPosition = Vector2.zero; touch = t; }
        }
        internal static void Reset()
        {
            touch = null; pending.Clear(); down.Clear(); up.Clear(); mousePosition = Vector3.zero;
            simulateMouseWithTouches = true; multiTouchEnabled = true;
        }
    }
}
