/*
 * Records a path that the user draws for a player. StartPath builds a path and renderer starting
 * at the player and subscribes to field drag and release events. OnDrag appends clamped points
 * while draw is set. OnRelease finalizes the path, optionally snapping its end to the ball,
 * unsubscribes, smooths the path and passes it to onPathComplete. The draw flag gates every step
 * after the path is created.
 */
using System.Collections.Generic;
using UnityEngine;

public class PathPainter : MonoBehaviour {
	public System.Action<PlayerPath> onPathComplete;
	public bool draw;
	public FieldTriggers fieldTriggers;
	List<Vector3> positions;

	Vector3 lastPoint;
	float delta = 0.1f;

	public PlayerBase player;
	private PlayerBase possession;

	public PlayerPathRenderer playerPathRenderer;

	public PlayerPath playerPath;

	/// <summary>
	/// CreateNewPath always returns true here, so the drag and release handlers are always
	/// attached; FinalizePath detaches them.
	/// </summary>
	public bool StartPath(PlayerBase player, PlayerBase possession, Vector3 v3) {
		v3 = Clamped(v3);
		this.possession = possession;
		this.player = player;
		if (CreateNewPath(v3)) {
			
			fieldTriggers.onDrag += OnDrag;
			fieldTriggers.onRelease += OnRelease;
			return true;
		}
		return false;
	}

	/// <summary>
	/// For a goalkeeper, a point farther than KeeperMaxDistanceFromGoal from the home goal centre
	/// is pulled back along the same direction to that radius. For example, with a maximum of 10, a
	/// point 15 away lands 10 away. That result skips the playing-area clamp applied to everyone
	/// else.
	/// </summary>
	Vector3 Clamped(Vector3 v3) {
		if (player is GoalKeeper) {
			if (Vector3.Distance(player.Team().HomeGoal().Center(), v3) >
				SoccerPrm.instance.KeeperMaxDistanceFromGoal) {
				return player.Team().HomeGoal().Center() +
					(v3 - player.Team().HomeGoal().Center()).normalized *
					SoccerPrm.instance.KeeperMaxDistanceFromGoal;
			}
		}
		return PitchBuilder.instance.pitch.PlayingArea().Clamp(v3, 0f);
	}
	void OnDrag(Vector3 v3) {
		if (!draw) {
			return;
		}
		DoPaint(Clamped(v3));
	}

	void OnRelease(Vector3 v3) {
		if (!draw) {
			return;
		}
		FinalizePath(Clamped(v3));

	}

	bool CreateNewPath(Vector3 v3) {
		v3 = Clamped(v3);
		draw = true;
		positions = new List<Vector3>();
		// The list starts with the player's position twice, so the path has at least two points
		// even if no drag adds any.
		positions.Add(player.Pos());
		positions.Add(player.Pos());
		playerPath = PlayerActionsFactory.instance.CreatePlayerPath(player, positions);
		playerPath.possession = possession == player;
		playerPathRenderer = PlayerActionsRendererFactory.instance.CreatePlayerPath(playerPath);
		return true;
	}

	void FinalizePath(Vector3 v3) {
		if (!draw) {
			return;
		}
		v3 = Clamped(v3);
		draw = false;
		bool receiveBall = false;
		// With no one in possession, a release within 4 units of the ball replaces the last point
		// with the ball's position and marks the path as receiving the ball. For example, a
		// release 3 units away ends exactly on the ball.
		if (possession == null &&
		   Vector3.Distance(v3, player.Ball().position) < 4f) {
			positions[positions.Count - 1] = player.Ball().position;
			receiveBall = true;
		}
		// Unsubscribing here pairs with StartPath, so later drags no longer reach this path.
		fieldTriggers.onDrag -= OnDrag;
		fieldTriggers.onRelease -= OnRelease;
		// The points are copied to an array before smoothing, so the smoothed path no longer
		// tracks the list.
		playerPath.positions = positions.ToArray();
		playerPath.Smooth();
		playerPath.possession = player == possession;
		playerPath.receiveBall = receiveBall;
		playerPath.donePaint = true;
		playerPathRenderer.Clear(playerPath);

		if (onPathComplete != null) {
			onPathComplete.Invoke(playerPath);
		}
	}

	void DoPaint(Vector3 v3) {
		// The height is fixed before clamping so every drawn point lies just above the field
		// plane.
		v3.y = 0.1f;
		v3 = Clamped(v3);
		if (!draw)
			return;
		// A point is kept only when it is more than delta (0.1) from the last kept point, which
		// thins out dense drag input.
		if (Vector3.Distance(v3, lastPoint) > delta) {
				lastPoint = v3;
				positions.Add(lastPoint);
		}
		playerPath.positions = positions.ToArray();
	}
}
