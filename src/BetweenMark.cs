/*
 * A line segment on the pitch that a defender can be dragged along: between two opposing players,
 * from a player to the goal he attacks, or from the ball to the team's home goal. The static
 * selectedBetween keeps at most one mark selected, and Select and Deselect keep it in step while
 * thickening the line and showing the handle sprite. Dragging slides the handle along the segment,
 * and release reports how far along the segment the drop fell through onRelease.
 */
using UnityEngine;
using System;

public class BetweenMark : MonoBehaviour {
    public static BetweenMark selectedBetween;
    public Action<BetweenMark, float> onRelease;
    public PlayerBase player1;
    public PlayerBase player2;
    public DefenceInstruction.Mode mode;
    public SpriteRenderer graphics;
    public LineRenderer line;
    public Ray ray;
    public bool selected;
    public Color normalColor, ballGoalColor;
    Vector3 a;
    Vector3 b;

    public void Setup(PlayerBase player1, PlayerBase player2) {
        this.player1 = player1;
        this.player2 = player2;
        mode = DefenceInstruction.Mode.PlayerToPlayer;
        Setup(player1.Pos(), player2.Pos());
    }

    public void SetupGoal(PlayerBase player1) {
        this.player1 = player1;
        mode = DefenceInstruction.Mode.Goal;
        Setup(player1.Pos(), player1.Team().OpponentsGoal().Center());
    }

    public void SetupBallToGoal(SoccerTeam team) {
        mode = DefenceInstruction.Mode.BallToGoal;
        Setup(team.Pitch().Ball().position, team.HomeGoal().Center());
    }

    public void Setup(Vector3 p1, Vector3 p2) {
        a = p1;
        b = p2;
        line.SetPosition(0, a);
        line.SetPosition(1, b);
        graphics.transform.position = Vector3.Lerp(p1, p2, 0.5f);
        // The ray starts at p1 and points away from p2.
        ray = new Ray(p1, (p1 - p2).normalized);
        line.enabled = true;
        // The handle sprite stays hidden until the mark is selected.
        graphics.enabled = false;
        switch (mode) {
            case DefenceInstruction.Mode.BallToGoal: {
                    line.startColor = line.endColor = ballGoalColor;
                    break;
                }
            default:
                line.startColor = line.endColor = normalColor;
                break;
        }

        Deselect();
    }

    public float Distance(Vector3 v3) {
        // Distance to the nearest point of the segment, not of the infinite line.
        return (v3 - utils.ProjectPointOnLineSegment(a, b, v3)).magnitude;
    }

    public void Select() {
        selected = true;
        if (selectedBetween != null && selectedBetween != this)
            selectedBetween.Deselect();
        selectedBetween = this;
        DoUpdate();
    }

    void DoUpdate() {
        line.widthMultiplier = selected ? 0.3f : 0.1f;

        graphics.enabled = selected;
    }
    public void Deselect() {
        selected = false;
        if (selectedBetween == this)
            selectedBetween = null;

        DoUpdate();
    }

    public void Drag(Vector3 v3) {
        // The handle is kept on the segment by projecting the drag point.
        graphics.transform.position = utils.ProjectPointOnLineSegment(a, b, v3);
    }
    public void Release(Vector3 v3) {
        // E.g. b 10 units from a and a release 4 units from a gives 0.4; it uses the raw release
        // point, so it is not bounded to 0..1. The callback only fires if this mark is still the
        // selected one.
        float result = Vector3.Distance(a, v3) / Vector3.Distance(a, b);
        if (selectedBetween == this) {
            Deselect();
            if (onRelease != null) onRelease(this, result);
        }
    }

    public void CompleteDesign() {
        line.enabled = false;
        graphics.enabled = false;
    }
}
