// Builds the Main scene in code: what its Unity scene file would hold.
using UnityEngine;

public static class MainScene
{
	public static void Build()
	{
	}
}
