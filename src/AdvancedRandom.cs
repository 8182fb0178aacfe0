using UnityEngine;

/// <summary>
/// Random spreads other than the uniform one, drawn with UnityEngine.Random so a seed replays them.
/// </summary>
public static class AdvancedRandom
{
    /// <summary>
    /// An int in [min, max) from a half-normal spread starting at min, so values near min are the
    /// likeliest. The spread's sigma is a third of the range; the rare draws past it give max - 1.
    /// </summary>
    public static int HalfNormalRandom(int min, int max)
    {
        // Box–Muller; the first value is kept above 0 so its log stays finite.
        float u1 = Mathf.Max(Random.value, float.Epsilon);
        float u2 = Random.value;
        float normal = Mathf.Sqrt(-2f * Mathf.Log(u1)) * Mathf.Cos(2f * Mathf.PI * u2);
        float offset = Mathf.Abs(normal) * (max - min) / 3f;
        return min + (int)Mathf.Min(offset, max - min - 1);
    }
}
