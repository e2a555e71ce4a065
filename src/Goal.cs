/*
 * Latches a scored flag when the ball enters the goal's trigger during play; Scored consumes it
 * once, adding to the tally and playing the goal sound. Also derives the goal's centre, width, top
 * height and distance to a point from the post transforms.
 */
using UnityEngine;

public class Goal : MonoBehaviour
{
	public Transform leftPost;
	public Transform rightPost;
	public Transform topPost;
	public GoalKickTriangle triangle;

	private Vector3 facing
	{
		get { return transform.forward; }
	}

	private Vector3 center
	{
		get { return transform.position; }
	}

	public bool scored; //goal has been scored
	private int score;


	void Awake()
	{
		score = 0;
		scored = false;
		triangle.goal = this;
	}

	void OnTriggerEnter(Collider other)
	{

		if (!PitchBuilder.instance.pitch.GameOn())
		{
			return;
		}
		// Colliders without a rigidbody are ignored before the Ball lookup.
		if (other.attachedRigidbody == null)
		{
			return;
		}

		if (other.GetComponent<Ball>() != null)
		{
			scored = true;
		}

	}

	public bool Scored(Ball ball)
	{

		// Clearing the flag makes each trigger entry count once, however often Scored is polled.
		if (scored)
		{
			IncGoal();
			AudioManager.instance.Play(AudioManager.AudioEvent.Goal);
			scored = false;
			return true;
		}

		return false;
	}

	public Vector3 Center()
	{
		// Midpoint of the two posts, so the post heights are averaged too.
		return Vector3.Lerp(MinPost(), MaxPost(), 0.5f);
	}
	public float width
	{
		get
		{
			return Vector3.Distance(rightPost.position, leftPost.position);
		}
	}

	public float top
	{
		get { return topPost.position.y; }
	}
	public Vector3 Facing() { return facing; }

	public Vector3 MinPost()
	{
		// The post with the smaller z; on a tie MinPost gives the right post and MaxPost the left.
		return leftPost.position.z < rightPost.position.z ? leftPost.position : rightPost.position;
	}

	public Vector3 MaxPost()
	{
		return leftPost.position.z < rightPost.position.z ? rightPost.position : leftPost.position;
	}

	public int NumGoalsScored() { return score; }
	public void ResetGoalsScored() { score = 0; }
	public void IncGoal() { ++score; }
	public void SetScore(int score) { this.score = score; }

	public float DistanceToPoint(Vector3 point)
	{
		// Smallest of the distances to the goal's own position and to each post.
		return Mathf.Min(Vector3.Distance(center, point),
			Mathf.Min(Vector3.Distance(leftPost.position, point),
		Vector3.Distance(rightPost.position, point)));
	}
}
