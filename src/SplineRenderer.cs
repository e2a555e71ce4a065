/*
 * Adds a LineRenderer to its own game object on Awake and sets both ends to width 7; Update does
 * nothing.
 */
using UnityEngine;

public class SplineRenderer : MonoBehaviour
{

	public LineRenderer line;
	// Use this for initialization
	void Awake ()
	{
		line = gameObject.AddComponent<LineRenderer>();
		line.endWidth = line.startWidth = 7;
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
