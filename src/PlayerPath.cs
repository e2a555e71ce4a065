/*
 * Stores a drawn movement path as a point array, with a cursor i that tracks progress along it.
 * Points stay in the stored frame and are converted on demand into a cached array, which the
 * positions setter and Smooth reset. Helpers return the current point, measure the distance left,
 * detect sharp turns, and thin and smooth the drawn points. ToDict and LoadDict keep only x and z
 * of each point.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MiniJSON;

[System.Serializable]
public class PlayerPath : PlayerAction
{
    bool _possession;
    public bool receiveBall;

    Vector3[] _positions;
    /// <summary>
    /// Cache of _positions passed through ConvertPoint; null means not built yet.
    /// </summary>
    Vector3[] _positionsConverted;
    public bool donePaint;

    /// <summary>
    /// Index of the current point, advanced by Next.
    /// </summary>
    public int i;

    public PlayerPath() : base()
    {

    }

    public bool possession
    {
        get
        {
            return _possession;
        }

        set
        {
            _possession = value;
            if (onValueChanged != null)
            {
                onValueChanged(this);
            }
        }
    }

    public Vector3[] positions
    {
        get
        {
            return _positions;
        }

        set
        {
            _positions = value;
            // New points make the converted cache stale.
            _positionsConverted = null;
            if (onValueChanged != null)
            {
                onValueChanged(this);
            }
        }
    }

    public Vector3[] positionsConverted
    {
        get
        {
            // Built once from _positions and reused until cleared; null or empty positions leave
            // it null.
            if (_positionsConverted != null)
            {
                return _positionsConverted;
            }
            else
            {
                if (_positions == null || _positions.Length == 0)
                {
                    _positionsConverted = null;
                }
                else
                {
                    _positionsConverted = new Vector3[_positions.Length];
                    for (int i = 0; i < _positions.Length; i++)
                    {
                        _positionsConverted[i] = ConvertPoint(_positions[i]);
                    }
                }
            }
            return _positionsConverted;
        }
    }

    public int count
    {
        get
        {
            if (positions == null)
            {
                return 0;
            }
            return positions.Length;
        }
    }

    public Vector3 Evaluate(int j)
    {
        // Out-of-range indices are clamped; for example, j=-1 gives the first point and j=count
        // gives the last.
        j = Mathf.Clamp(j, 0, positionsConverted.Length - 1);
        return positionsConverted[j];
    }

    public Vector3 Evaluate()
    {
        return Evaluate(i);
    }

    public bool Next()
    {
        // Returns true while i still names a point and false once it has moved past the last.
        i++;
        return (i < count);
    }

    /// <summary>
    /// Sums unconverted segment lengths from point i to point endIndex-1; for example, i=1 and
    /// endIndex=4 adds |p2-p1| + |p3-p2|.
    /// </summary>
    public float EvaluateLengthLeft(int endIndex)
    {
        float length = 0;
        if (i >= endIndex)
        {
            return 0;
        }
        for (int index = i + 1; index < endIndex; index++)
        {
            length += Vector3.Distance(positions[index - 1], positions[index]);
        }
        return length;
    }

    public float EvaluateLengthLeft()
    {
        return EvaluateLengthLeft(count);
    }

    public bool HasDirectionChange()
    {
        // Null paths, paths of two points or fewer, and completed paths report true.
        if (positions == null || positions.Length <= 2 || complete)
        {
            return true;
        }
        else
        {
            // Fewer than two points from i onward leave no turn to check.
            if (positions.Length < i + 2)
            {
                return false;
            }

            for (int j = i; j < positions.Length - 1; j++)
            {
                if (j == 0)
                {
                    continue;
                }

                // A dot product of consecutive unit directions below 0.7, a turn sharper than
                // about 45 degrees, counts as a direction change.
                float d = Vector3.Dot((positions[j] - positions[j - 1]).normalized, (positions[j + 1] - positions[j]).normalized);

                if (d < 0.7f)
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Keeps the first and last points, each point at a turn sharper than the 0.7 dot threshold,
    /// and other points only when more than 5 units from the last kept point, then passes the
    /// result to LineSmoother with 0.5.
    /// </summary>
    public void Smooth()
    {
        List<Vector3> newPositions = new List<Vector3> ();
        newPositions.Add(positions[0]);
        for (int j = 1; j < positions.Length - 1; j++)
        {
            if (j == 0)
            {
                continue;
            }

            float d = Vector3.Dot((positions[j] - positions[j - 1]).normalized, (positions[j + 1] - positions[j]).normalized);

            if (d < 0.7f)
            {
                newPositions.Add(positions[j]);
            }
            else {
                if (Vector3.Distance(newPositions[newPositions.Count - 1], positions[j]) > 5f)
                {
                    newPositions.Add(positions[j]);
                }
            }
        }
        newPositions.Add(positions[count - 1]);


        Debug.Log("Before smoothing : " + positions.Count() + "   " + newPositions.Count());

        // Writes the backing field directly, so onValueChanged is not raised and the converted
        // cache must be cleared here.
        _positions = LineSmoother.SmoothLine(newPositions.ToArray(), 0.5f);
        _positionsConverted = null;

        Debug.Log("After smoothing : " + positions.Count());
    }

    public override Dictionary<string, object> ToDict()
    {
        Dictionary<string, object> dict = base.ToDict();
        dict["possession"] = possession;
        dict["receiveBall"] = receiveBall;
        List<List<float>> list = new List<List<float>>();
        // y is dropped; LoadDict rebuilds each point at height 0.
        foreach (Vector3 p in positions)
        {
            list.Add(new List<float>()
                            {
                                p.x,
                                p.z
                            });
        }
        dict["positions"] = list;
        return dict;
    }

    public override void LoadDict(SoccerTeam team, Dictionary<string, object> dict)
    {
        base.LoadDict(team, dict);

        // possession goes through its setter, raising onValueChanged before the new points are
        // read.
        possession = (bool)dict["possession"];
        receiveBall = (bool)dict["receiveBall"];
        List<object> list = dict["positions"] as List<object>;
        _positions = new Vector3[list.Count];

        for (int i = 0; i < list.Count; i++)
        {
            List<object> coordinates = list[i] as List<object>;
            _positions[i] = new Vector3(float.Parse(coordinates[0].ToString()), 0, float.Parse(coordinates[1].ToString()));
        }
    }

    public override string ToString()
    {
        return string.Format("[PlayerPath: id = {3} possession={0}, positions={1}, count={2}]", possession, positions, count, player.ID());
    }

    internal Vector3 lastPosition
    {
        // Returns the converted last point, through Evaluate.
        get
        {
            return Evaluate(positions.Length - 1);
        }
    }
}
