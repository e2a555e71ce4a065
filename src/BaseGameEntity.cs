/*
 * Base for pitch entities: wraps the transform's position and scale and carries an integer id, a
 * bounding radius used in overlap checks, and a tag flag. Saves id and position to a dictionary
 * and reads position back.
 */
using UnityEngine;
using System.Collections.Generic;

public class BaseGameEntity : MonoBehaviour
{
	private static int nextValidId = 0;
	public int id;
	bool tagged;
	protected float boundingRadius;

	public static SoccerPrm Prm { get { return SoccerPrm.instance; } }
	public static MessageDispatcher Dispatcher { get { return MessageDispatcher.Instance(); } }

	protected Vector3 position
	{
		get { return transform.position; }
		set { transform.position = value; }
	}
	protected Vector3 scale
	{
		get { return transform.localScale; }
		set { transform.localScale = value; }
	}

	/// <summary>
	/// Keeps the static nextValidId one past the last id set here; Init assigns id directly and
	/// leaves the counter alone.
	/// </summary>
	void SetID(int val)
	{
		id = val;
		nextValidId = id + 1;
	}

	public virtual void Init(int id)
	{
		this.boundingRadius = 0.0f;
		scale = Vector3.one;
		tagged = false;
		this.id = id;
	}

	public virtual bool HandleMessage(Telegram msg) { return false; }

	public Vector3 Pos() { return position; }
	public void SetPos(Vector3 new_pos) { position = new_pos; }

	public float BRadius() { return boundingRadius; }
	public void SetBRadius(float r) { boundingRadius = r; }

	public int ID() { return id; }

	public bool IsTagged() { return tagged; }
	public void Tag() { tagged = true; }
	public void UnTag() { tagged = false; }

	public Vector3 Scale() { return scale; }

	public virtual Dictionary<string, object> ToDict()
	{
		return new Dictionary<string, object>{
			{"ID",id},
			{"position",position},
		};
	}
	public virtual void LoadDict(Dictionary<string, object> dict)
	{
		// A string position goes through V3FromString; any other value must be a Vector3, or the
		// cast throws.
		if (dict["position"] is string)
		{
			position = V3.V3FromString((string)dict["position"]);
		}
		else
		{
			position = (Vector3)dict["position"];
		}
	}
}
