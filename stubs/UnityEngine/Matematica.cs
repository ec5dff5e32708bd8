// Substituto do motor Unity (UnityEngine): vetores, rotações, Mathf e Random, com aritmética real.
using System;

namespace UnityEngine;

public record struct Vector2Int(int x, int y)
{
    public override string ToString() => $"({x}, {y})";
}

/// <summary>
/// Equality here is exact, unlike Unity's Vector3 ==, which allows a tiny tolerance.
/// </summary>
public record struct Vector3(float x, float y, float z)
{
    public static Vector3 up => new Vector3(0f, 1f, 0f);

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
}

// A rotação é guardada e composta pelo System.Numerics.
public record struct Quaternion(System.Numerics.Quaternion value)
{
    // Graus, na ordem da Unity: z, depois x, depois y.
    public static Quaternion Euler(float x, float y, float z) => new Quaternion(System.Numerics.Quaternion.CreateFromYawPitchRoll(float.DegreesToRadians(y), float.DegreesToRadians(x), float.DegreesToRadians(z)));

    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.value * b.value);

    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        System.Numerics.Vector3 r = System.Numerics.Vector3.Transform(new System.Numerics.Vector3(v.x, v.y, v.z), q.value);
        return new Vector3(r.X, r.Y, r.Z);
    }
}

public static class Mathf
{
    public static int FloorToInt(float f) => (int)MathF.Floor(f);
    public static int RoundToInt(float f) => (int)MathF.Round(f);
    public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
    public static float Sqrt(float f) => MathF.Sqrt(f);

    // Ruído de Perlin 2D: gradientes unitários nos cantos, interpolação suavizada; |ruído| <= √½ dá [0, 1].
    public static float PerlinNoise(float x, float y)
    {
        int ix = FloorToInt(x);
        int iy = FloorToInt(y);
        float u = Fade(x - ix);
        float bottom = float.Lerp(Gradient(ix, iy, x, y), Gradient(ix + 1, iy, x, y), u);
        float top = float.Lerp(Gradient(ix, iy + 1, x, y), Gradient(ix + 1, iy + 1, x, y), u);
        return 0.5f + float.Lerp(bottom, top, Fade(y - iy)) * 0.7f;
    }

    static float Fade(float t) => t * t * t * (t * (t * 6f - 15f) + 10f);

    // Distância ao canto vezes o gradiente do canto, de ângulo tirado de um hash.
    static float Gradient(int ix, int iy, float x, float y)
    {
        int h = (ix * 374761393 + iy * 668265263) * 1274126177;
        float angle = ((h ^ (h >> 15)) & 255) * MathF.PI / 128f;
        return MathF.Cos(angle) * (x - ix) + MathF.Sin(angle) * (y - iy);
    }
}

public static class Random
{
    /// <summary>
    /// max is never returned here; Unity's float Range can return max.
    /// </summary>
    public static float Range(float min, float max) => min + System.Random.Shared.NextSingle() * (max - min);
}
