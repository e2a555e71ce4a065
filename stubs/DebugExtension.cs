// Stand-in for the DebugExtension script the game uses (its own copy is not here): debug drawing,
// which has no screen here, so every call is a no-op.
using UnityEngine;

public static class DebugExtension
{
	public static void DebugCircle(Vector3 position, Vector3 up, Color color, float radius, float duration) { }
	public static void DebugWireSphere(Vector3 position, float radius, float duration, bool depthTest) { }
	public static void DrawCircle(Vector3 position, Vector3 up, Color color, float radius) { }
}
