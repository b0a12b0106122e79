// Stand-in for Unity's UnityEngine.Input (engine not available here). The host sets keys, mouse buttons and
// the pointer position; a press counts as "down" during the next frame (EngineLoop.Step) only.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public static class Input {
        sealed class Buttons<T> {
            readonly HashSet<T> held = new HashSet<T>();
            readonly HashSet<T> pressedSince = new HashSet<T>();
            readonly HashSet<T> releasedSince = new HashSet<T>();
            HashSet<T> down = new HashSet<T>();
            HashSet<T> up = new HashSet<T>();
            HashSet<T> frameHeld = new HashSet<T>();

            internal void Set(T b, bool isDown) {
                if (isDown && held.Add(b)) {
                    pressedSince.Add(b);
                } else if (!isDown && held.Remove(b)) {
                    releasedSince.Add(b);
                }
            }

            // Called when a frame starts: what was pressed/released since the last frame is "down"/"up" now.
            internal void NextFrame() {
                down = new HashSet<T>(pressedSince);
                up = new HashSet<T>(releasedSince);
                frameHeld = new HashSet<T>(held);
                frameHeld.UnionWith(down);
                pressedSince.Clear();
                releasedSince.Clear();
            }

            internal bool Held(T b) { return frameHeld.Contains(b); }
            internal bool Down(T b) { return down.Contains(b); }
            internal bool Up(T b) { return up.Contains(b); }

            internal void Clear() {
                held.Clear();
                pressedSince.Clear();
                releasedSince.Clear();
                down.Clear();
                up.Clear();
                frameHeld.Clear();
            }
        }

        static readonly Buttons<KeyCode> keys = new Buttons<KeyCode>();
        static readonly Buttons<int> mouse = new Buttons<int>();

        public static Vector3 mousePosition { get; private set; }

        public static bool GetKeyDown(KeyCode key) { return keys.Down(key); }
        public static bool GetKeyDown(string name) { return keys.Down(KeyFromName(name)); }

        public static bool GetMouseButton(int button) { return mouse.Held(button); }
        public static bool GetMouseButtonDown(int button) { return mouse.Down(button); }
        public static bool GetMouseButtonUp(int button) { return mouse.Up(button); }

        static KeyCode KeyFromName(string name) {
            if (Enum.TryParse(name, true, out KeyCode k)) {
                return k;
            }
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }

        // ---- host side ----

        // Presses (down = true) or releases a key.
        public static void SetKey(KeyCode key, bool down) { keys.Set(key, down); }

        // Presses or releases a mouse button (0 = left).
        public static void SetMouseButton(int button, bool down) { mouse.Set(button, down); }

        // Moves the pointer (screen pixels, origin bottom left).
        public static void SetMousePosition(Vector3 position) { mousePosition = position; }

        internal static void NextFrame() {
            keys.NextFrame();
            mouse.NextFrame();
        }

        internal static void Reset() {
            keys.Clear();
            mouse.Clear();
            mousePosition = Vector3.zero;
        }
    }
}
