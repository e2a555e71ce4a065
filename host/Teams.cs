// Builds the teams a scene holds, in code: what the team objects of the Unity scene would hold
// (a TeamData with its PlayerData children), with plain names, stars and colours. Art is a blank
// placeholder.
using System.Collections.Generic;
using UnityEngine;

public static class Teams
{
	/// <summary>The main colours; teams share one when their index is the same modulo its length.</summary>
	public static readonly Color[] Palette =
	{
		new Color(0.85f, 0.1f, 0.1f),   // red
		new Color(0.1f, 0.25f, 0.85f),  // blue
		new Color(0.1f, 0.6f, 0.2f),    // green
		new Color(0.95f, 0.85f, 0.1f),  // yellow
		new Color(1f, 1f, 1f),          // white
		new Color(0.1f, 0.1f, 0.1f),    // black
		new Color(0.95f, 0.5f, 0.1f),   // orange
		new Color(0.5f, 0.15f, 0.6f),   // purple
	};

	/// <summary>The roles of the players with ids 1..8.</summary>
	public static readonly PlayerRole[] Roles =
	{
		PlayerRole.GoalKeeper,
		PlayerRole.Defender, PlayerRole.Defender,
		PlayerRole.Midfielder, PlayerRole.Midfielder, PlayerRole.Midfielder,
		PlayerRole.Attacker, PlayerRole.Attacker,
	};

	/// <summary>
	/// Makes count teams ("Team 1"…) as children of parent, each with 8 players ("Player 1"…,
	/// ids 1..8: a goalkeeper, 2 defenders, 3 midfielders, 2 attackers) wearing graphicsPrefab.
	/// Team i (from 0) wears Palette[i % Palette.Length] as its main colour, so teams whose indexes
	/// differ by a multiple of Palette.Length clash (see MainColor).
	/// </summary>
	public static List<TeamData> Create(Transform parent, int count, GameObject graphicsPrefab)
	{
		List<TeamData> teams = new List<TeamData>();
		for (int i = 0; i < count; i++)
		{
			GameObject g = new GameObject("Team " + (i + 1));
			g.transform.SetParent(parent, false);
			TeamData team = g.AddComponent<TeamData>();
			team.teamName = g.name;
			team.stars = 1 + (i * 2) % 5;
			Color main = Palette[MainColor(i)];
			Color accent = Palette[(MainColor(i) + 1 + (i / Palette.Length) % (Palette.Length - 1)) % Palette.Length];
			team.mainColors = new[] { main, accent };
			team.secondaryColors = new[] { accent, main };
			team.materials = new Material[team.mainColors.Length];
			for (int m = 0; m < team.materials.Length; m++)
			{
				team.materials[m] = new Material(Shader.Find("Standard")) { name = g.name + " " + m, color = team.mainColors[m] };
			}
			team.frontSprite = new Sprite();
			team.backSprite = new Sprite();
			team.icon = new Sprite();
			team.flag = new Sprite();
			team.players = new List<PlayerData>();
			for (int id = 1; id <= Roles.Length; id++)
			{
				GameObject p = new GameObject("Player " + id);
				p.transform.SetParent(g.transform, false);
				PlayerData player = p.AddComponent<PlayerData>();
				player.id = id;
				player.playerName = p.name;
				player.role = Roles[id - 1];
				player.graphicsPrefab = graphicsPrefab;
				player.team = team;
				team.players.Add(player);
			}
			teams.Add(team);
		}
		return teams;
	}

	/// <summary>The index in Palette of the main colour of the team made i-th (from 0).</summary>
	public static int MainColor(int i)
	{
		return i % Palette.Length;
	}

	/// <summary>
	/// A player's look as a prefab: a placeholder body (a name with "torso" marks the shirt), a
	/// PlayerMapper that gives it the team's first colour, and the Animator that PlayerRenderer
	/// drives.
	/// </summary>
	public static GameObject GraphicsPrefab(string name)
	{
		GameObject root = GameObject.CreatePrefab(name);
		root.AddComponent<Animator>();
		PlayerMapper mapper = root.AddComponent<PlayerMapper>();
		MeshRenderer torso = Part<MeshRenderer>(root, "torso");
		torso.gameObject.AddComponent<MeshFilter>().mesh = new Mesh();
		torso.sharedMaterial = new Material(Shader.Find("Standard"));
		mapper.color1 = new Renderer[] { torso };
		mapper.color2 = new Renderer[0];
		mapper.color3 = new Renderer[0];
		return root;
	}

	static T Part<T>(GameObject root, string name) where T : Component
	{
		GameObject g = new GameObject(name);
		g.transform.SetParent(root.transform, false);
		return g.AddComponent<T>();
	}
}
