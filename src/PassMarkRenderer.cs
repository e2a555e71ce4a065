/*
 * Draws a PassMark as a line from start to end with a sprite at the end, bending the line into an
 * arc for high kicks with a flat shadow line beneath. Goal kicks hide the line and sprite and
 * instead show the opponents' goal triangle from the start point. Set subscribes to the mark's
 * events; each change redraws everything, and completion dims the drawing through SetTrans.
 */
using UnityEngine;

public class PassMarkRenderer : MonoBehaviour
{
    public PassMark passMark;
    public LineRenderer line;
    public LineRenderer shadowLine;
    public SpriteRenderer sprite;
    public Transform kickhead;
    public Color possession;
    public Color noPossession;
    public Material goalKickLineMaterial;
    public Material passLineMaterial;

    /// <summary>
    /// Goal kicks are never drawn as high kicks, whatever the kick reports.
    /// </summary>
    bool highKick
    {
        get
        {
            if(goalkick)
            {
                return false;
            }
            return passMark.GetKick().highKick;
        }
    }

    bool goalkick
    {
        get
        {
            return passMark.goalKick;
        }
    }

    public void Set(PassMark passMark)
    {
        this.passMark = passMark;
        passMark.onValueChanged += OnValueChanged;
        passMark.onClear += OnClear;
        Draw();
    }

    void OnValueChanged(PlayerAction action)
    {
        Draw();
    }


    void Draw()
    {
        bool goalkick = this.goalkick;

        transform.position = passMark.endPosition;

        if (!highKick)
        {
            line.positionCount = 2;
            line.SetPosition(0, passMark.startPosition);
            if (!goalkick)
            {
                line.SetPosition(1, passMark.endPosition);
            }
            else
            {
                // For a goal kick the line ends 1.5 units short of the end point, back toward the
                // start.
                line.SetPosition(1, passMark.endPosition + (passMark.startPosition - passMark.endPosition).normalized * 1.5f);
            }
            shadowLine.enabled = false;
        }
        else
        {
            // The arc has 16 points lifted by 10·sin(3.14·f): f=0.5 at the middle lifts it 10
            // units, while both ends stay near ground level.
            int count = 16;
            line.positionCount = count;
            for (int i = 0; i < count; i++)
            {
                float f = i / (float)(count - 1);
                line.SetPosition(i,
                    Vector3.Lerp(passMark.startPosition, passMark.endPosition, f) + 
                    Vector3.up * Mathf.Sin(f * 3.14f) * 10f);
            }
            shadowLine.enabled = true;
            shadowLine.positionCount = 2;
            shadowLine.SetPosition(0, passMark.startPosition);
            shadowLine.SetPosition(1, passMark.endPosition);
            shadowLine.widthMultiplier = 0.3f;
        }

        if (goalkick)
        {
            passMark.player.Team().OpponentsGoal().triangle.Make(passMark.startPosition);
        }


        // Width, colour, material and visibility set here are overwritten below, where the
        // goal-kick check picks the final values.
        line.widthMultiplier = 0.3f;

        kickhead.position = passMark.endPosition;
        kickhead.LookAt(passMark.startPosition, Vector3.up);
        line.startColor = line.endColor = goalkick ? possession : noPossession;

        // The kick head is positioned and aimed, but then always deactivated.
        kickhead.gameObject.SetActive(false);
        line.material = goalkick ? goalKickLineMaterial : passLineMaterial;
        line.widthMultiplier = goalkick ? 1f : 0.3f;
        line.enabled = !goalkick;
        sprite.enabled = !goalkick;
        SetTrans(passMark.complete);
    }


    /// <summary>
    /// Alpha f replaces the line and sprite alpha; the shadow shows only for high kicks with f
    /// above 0.5, so a completed pass at 0.3 loses its shadow.
    /// </summary>
    public void SetTrans(float f)
    {
        Color c = line.startColor;
        c.a = f;
        line.startColor = line.endColor = c;
        sprite.color = new Color(1f, 1f, 1f, f);
        shadowLine.enabled = highKick && f > 0.5f;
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


    void OnClear(PlayerAction action)
    {
        if (passMark != null)
        {
            passMark.onValueChanged -= OnValueChanged;
            passMark.onClear -= OnClear;
        }
        passMark.player.Team().OpponentsGoal().triangle.Hide();
        Destroy(gameObject);
    }
}
