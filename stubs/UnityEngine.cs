// Stand-in for the Unity engine: the vector and colour types, the log and the mouse device.
using System;
using System.Globalization;

namespace UnityEngine;

public struct Vector2(float x, float y)
{
    public float x = x;
    public float y = y;

    public static Vector2 zero => new();

    public Vector2 normalized
    {
        get
        {
            var length = (float)Math.Sqrt(x * x + y * y);
            return length == 0f ? zero : new Vector2(x / length, y / length);
        }
    }

    public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
    public static Vector2 operator -(Vector2 a, Vector2 b) => new(a.x - b.x, a.y - b.y);
    public static bool operator ==(Vector2 a, Vector2 b) => a.x == b.x && a.y == b.y;
    public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
    public override bool Equals(object obj) => obj is Vector2 other && this == other;
    public override int GetHashCode() => x.GetHashCode() ^ y.GetHashCode();
    public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2})", x, y);
}

// Nothing is drawn here, so a colour keeps nothing.
public struct Color
{
    public Color(float r, float g, float b)
    {
    }
}

public enum KeyCode
{
    LeftAlt,
    JoystickButton11
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
}

public static class Input
{
    // Held mouse buttons (0 left, 1 right), set by the host's part each frame.
    public static readonly bool[] mouseButtons = new bool[2];

    public static bool GetMouseButton(int button) => mouseButtons[button];
}
