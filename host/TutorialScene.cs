// Builds the Tutorial scene in code: what its Unity scene file would hold. It is the soccer scene
// with a Tutorializer, which starts the tutorial's own match when the scene is loaded over the
// menus: only the tackle goes through in play, and the AI attacks with the playbook's first
// sequence.
using System.Collections.Generic;
using UnityEngine;

public static class TutorialScene
{
	public static void Build()
	{
		PitchBuilder builder = SoccerScene.Build();
		builder.autostart = false;
		// the first goal ends the tutorial, so the time never ends its match: a draw goes on
		// until someone scores
		GameObject.Find("SoccerPrm").GetComponent<SoccerPrm>().goldenGoal = true;

		Tutorializer tutorializer = new GameObject("Tutorializer").AddComponent<Tutorializer>();
		tutorializer.allowedTriggers = new List<ControlTriggers.Trigger> { ControlTriggers.Trigger.Tackle };
		tutorializer.sequence = 0;
		builder.tutorializer = tutorializer;
	}
}
