/*
 * Draws a bar whose green part is scaled and coloured from value every frame. Show hides or shows
 * all child sprites at once.
 */
using UnityEngine;

public class StaminaMeter : MonoBehaviour {
	[Range(0, 1)]
	public float value = 0;
	public Transform greenTransform;
	private SpriteRenderer greenSprite;
	public Gradient gradient;

	private float maxScale;
	private float xScale;
	
	private SpriteRenderer[] renderers;

	void Awake () {
		greenSprite = greenTransform.gameObject.GetComponent<SpriteRenderer>();
		maxScale = greenTransform.localScale.y;
		xScale = greenTransform.localScale.x;
		renderers = GetComponentsInChildren<SpriteRenderer>();
	}
	void Update () {
		// Only the y scale follows value, from 0 up to the height captured in Awake, and x is
		// reused for z. Example: value 0.5 with a height of 2 gives 1.
		greenTransform.localScale = new Vector3(xScale, Mathf.Lerp(0, maxScale, value), xScale); 
		greenSprite.color = gradient.Evaluate(value);
	}

	public void Show(bool show)
	{
		if(renderers == null) return;

		foreach(SpriteRenderer renderer in renderers)
		{
			if(renderer == null) continue;
			renderer.enabled = show;
		}
	}
}
