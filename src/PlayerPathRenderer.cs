/*
 * Draws a PlayerPath as a tiled line through its converted points, with markers at the start and
 * end and a direction head near the middle. Colour follows the path's possession flag and is
 * dimmed once the path is complete. SetPlayerPath subscribes to the path's events so each change
 * redraws, and clearing removes the handlers and destroys the object.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PlayerPathRenderer : MonoBehaviour
{
    PlayerPath playerPath;
    public Color possessionColor;
    public Color noPossessionColor;
    public Gradient possessionColorGrad;
    public Gradient noPossessionColorGrad;
    public LineRenderer line;
    public Transform head;
    public SpriteRenderer headRenderer;
    public Transform startPoint;
    public SpriteRenderer startPointRenderer;
    public Transform endPoint;
    public SpriteRenderer endPointRenderer;

    void Start()
    {
        line.startWidth = 1f;
        line.endWidth = 1f;
        line.textureMode = LineTextureMode.Tile;
    }

    public void SetPlayerPath(PlayerPath playerPath)
    {
        this.playerPath = playerPath;
        playerPath.onValueChanged += OnValueChanged;
        playerPath.onClear += Clear;
        Render();
    }

    public void Render()
    {
        if (playerPath.positionsConverted != null && playerPath.positionsConverted.Length >= 2)
        {
            // The last point is left off the line, so the end marker sits on the next-to-last
            // point.
            line.positionCount = playerPath.positionsConverted.Length - 1;
            Vector3[] trimedPositons = new List<Vector3>(playerPath.positionsConverted).GetRange(0, playerPath.positionsConverted.Length - 1).ToArray();
            line.SetPositions(trimedPositons);

            // With more than five drawn points, the head sits two points past the middle and faces
            // along the preceding segment; for example, 10 points put it at index 7, facing from
            // index 6.
            if (trimedPositons.Length > 5)
            {
                int pi = playerPath.positionsConverted.Length / 2 + 2;
                Vector3 p = playerPath.positionsConverted[pi];
                head.transform.position = p;
                Vector3 vec = (p - playerPath.positionsConverted[playerPath.positionsConverted.Length / 2 + 1]).normalized;
                head.rotation = Quaternion.LookRotation(vec, Vector3.up);
            }
        }

        // Opaque colours are set first; SetTrans then applies the alpha to all of them.
        startPointRenderer.color = endPointRenderer.color = line.startColor = line.endColor = headRenderer.color = playerPath.possession ? possessionColor : noPossessionColor;
        startPoint.position = line.GetPosition(0);
        endPoint.position = line.GetPosition(line.positionCount - 1);

        SetTrans(playerPath.complete);
        // The head shows only after painting ends and only for a path that does not receive the
        // ball.
        headRenderer.enabled = playerPath.donePaint && !playerPath.receiveBall;
    }

    void OnValueChanged(PlayerAction action)
    {
        Render();
    }

    public void SetTrans(float f)
    {
        Color c = line.startColor;
        c.a = f;
        // Every part takes the line's colour with the new alpha, for example 0.3 for a completed
        // path.
        line.startColor = line.endColor = headRenderer.color = startPointRenderer.color = endPointRenderer.color = c;
    }

    public void SetTrans(bool trans)
    {
        if (trans)
        {
            SetTrans(0.3f);
        }
        else
        {
            SetTrans(1f);
        }
    }

    public void Clear(PlayerAction playerAction)
    {
        playerPath.onValueChanged -= OnValueChanged;
        playerPath.onClear -= Clear;
        Destroy(gameObject);
    }
}
