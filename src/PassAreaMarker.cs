/*
 * Shows a player's pass range. SetPlayer centres the marker on the player and scales it to the
 * pass distance. Blink tints the sprite from white toward red along blinkCurve. Clear moves the
 * marker far off the field.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PassAreaMarker : MonoBehaviour {
	public SpriteRenderer markerSprite;
	public AnimationCurve blinkCurve;
	int serial;

	public void Blink() {
		StartCoroutine(BlinkDo());
	}

	IEnumerator BlinkDo() {
		// Each Blink increments serial, so an older running blink sees the mismatch after its next
		// yield and stops, leaving the color to the newest one.
		int ser = ++serial;
		Color startColor = Color.white;
		Color endColor = Color.red;
		float startTime = Time.unscaledTime;
		// The duration is the time of the curve's last key. Unscaled time keeps the blink running
		// while the game's time scale is zero.
		float duration = blinkCurve.keys[blinkCurve.length - 1].time;
		float t = 0;
		while (t <= duration) {
			markerSprite.color = Color.Lerp(startColor, endColor, blinkCurve.Evaluate(t));
			t = Time.unscaledTime - startTime;
			yield return true;
			if (ser != serial) {
				yield break;
			}
		}
		markerSprite.color = startColor;
	}

	public void SetPlayer(PlayerBase player) {
		transform.position = player.Pos();
		// Scale is the diameter, so a max pass distance of 10 gives a scale of 20.
		transform.localScale = Vector3.one * player.properties.MaxPassDistance() * 2f;
	}

	public void Clear() {
		transform.position = Vector3.one * 10000;
	}
}
