// Plain stand-in for the Unity engine, which can't run here: only what src/ calls.
namespace UnityEngine;

public class MonoBehaviour
{
}

public static class Mathf
{
    public static float Min(float a, float b) => Math.Min(a, b);
    public static float Max(float a, float b) => Math.Max(a, b);
}
