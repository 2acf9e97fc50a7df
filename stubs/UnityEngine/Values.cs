// Stand-in for the Unity engine's values: vectors, rotations, curves, time and random numbers, as the game's scripts call them.
using System;

namespace UnityEngine;

public record struct Vector2(float x, float y);

public record struct Vector3(float x, float y, float z)
{
    public static Vector3 zero => new Vector3(0, 0, 0);
    public static Vector3 up => new Vector3(0, 1, 0);
    public static Vector3 forward => new Vector3(0, 0, 1);

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

    internal float this[int axis]
    {
        get => axis == 0 ? x : axis == 1 ? y : z;
        set { if (axis == 0) x = value; else if (axis == 1) y = value; else z = value; }
    }

    public override string ToString() => $"({x:0.00;-0.00;0.00}, {y:0.00;-0.00;0.00}, {z:0.00;-0.00;0.00})";
}

public record struct Quaternion(float x, float y, float z, float w)
{
    public static Quaternion identity => new Quaternion(0, 0, 0, 1);

    // With y up: the pitch, then the yaw, that turn forward onto the direction.
    public static Quaternion LookRotation(Vector3 forward) => Euler(new Vector3(
        -MathF.Atan2(forward.y, MathF.Sqrt(forward.x * forward.x + forward.z * forward.z)), MathF.Atan2(forward.x, forward.z), 0) * (180 / MathF.PI));

    // In degrees, about z, then x, then y.
    internal static Quaternion Euler(Vector3 angles) => Turn(angles.y, Vector3.up) * Turn(angles.x, new Vector3(1, 0, 0)) * Turn(angles.z, Vector3.forward);

    static Quaternion Turn(float degrees, Vector3 axis)
    {
        var sin = MathF.Sin(degrees * MathF.PI / 360);
        return new Quaternion(axis.x * sin, axis.y * sin, axis.z * sin, MathF.Cos(degrees * MathF.PI / 360));
    }

    internal Quaternion normalized
    {
        get
        {
            var length = MathF.Sqrt(x * x + y * y + z * z + w * w);
            return new Quaternion(x / length, y / length, z / length, w / length);
        }
    }

    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
        a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
        a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
        a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

    public static Vector3 operator *(Quaternion rotation, Vector3 v)
    {
        var turned = rotation * new Quaternion(v.x, v.y, v.z, 0) * new Quaternion(-rotation.x, -rotation.y, -rotation.z, rotation.w);
        return new Vector3(turned.x, turned.y, turned.z);
    }
}

public static class Mathf
{
    public static float Abs(float f) => MathF.Abs(f);
    public static float Sqrt(float f) => MathF.Sqrt(f);
}

public static class Random
{
    static System.Random random = new System.Random();

    public static void InitState(int seed) => random = new System.Random(seed);
    public static int Range(int min, int max) => random.Next(min, max);
    public static float Range(float min, float max) => min + (max - min) * random.Next(16777217) / 16777216f;
}

public record struct Keyframe(float time, float value);

/// <summary>
/// Unity interpolates between keys along their tangents; this stub ignores tangents, so values
/// between keys follow straight lines.
/// </summary>
public class AnimationCurve
{
    readonly Keyframe[] keys;

    public AnimationCurve(params Keyframe[] keys) => this.keys = keys;

    // Straight lines between the keys, the end values outside them.
    public float Evaluate(float time)
    {
        if (time <= keys[0].time) return keys[0].value;
        for (int i = 1; i < keys.Length; i++)
            if (time <= keys[i].time)
                return keys[i - 1].value + (keys[i].value - keys[i - 1].value) * (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time);
        return keys[keys.Length - 1].value;
    }
}

public static class Time
{
    /// <summary>
    /// Fixed at one sixtieth of a second, unlike Unity, where it is the measured length of the last
    /// frame.
    /// </summary>
    public static float deltaTime => 1 / 60f;
    public static float time { get; internal set; }
}
