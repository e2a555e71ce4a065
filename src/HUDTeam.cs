/*
 * Team badge showing an icon and an upper-case name that fades out as the camera zooms out.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUDTeam : MonoBehaviour
{
    public Image teamIcon;
    public Text teamName;

    public CanvasGroup canvasGroup;

    public float startFade;
    public float endFade;

    public Camera cam;

    public void SetTeam(TeamData team)
    {
        teamIcon.sprite = team.icon;
        teamName.text = team.teamName.ToUpper();
    }

    void Update()
    {
        // InverseLerp clamps, so alpha is 1 at or below startFade and 0 at or beyond endFade, e.g.
        // with 5 and 10 a size of 7.5 gives 0.5.
        canvasGroup.alpha = Mathf.Lerp(0, 1, 1 - Mathf.InverseLerp(startFade, endFade, cam.orthographicSize));
    }
}
