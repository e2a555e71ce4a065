// Builds the Tutorial scene in code: what its Unity scene file would hold.
using UnityEngine;

public static class TutorialScene
{
	public static void Build()
	{
	}
}
