// Builds the Soccer scene in code: what its Unity scene file would hold.
using UnityEngine;

public static class SoccerScene
{
	public static void Build()
	{
	}
}
