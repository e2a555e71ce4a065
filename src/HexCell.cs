using UnityEngine;

public class HexCell : MonoBehaviour
{
    public int x;
    public int z;
    public int id;
    public TextMesh text;
    public MeshRenderer graphics;
    public Material highlightMaterial;
    public Material normalMaterial;

    public static readonly float OUTER_RADIUS_MULTIPLIER = Mathf.Sqrt(3) / 2;

    //The radius is the distance from the center point to a vertex
    public float outerRadius = 1;

    public float innerRadius { get { return outerRadius * OUTER_RADIUS_MULTIPLIER; } }

    public void SetCoordinates(int x, int z)
    {
        transform.localScale = outerRadius * Vector3.one;
        this.x = x;
        this.z = z;
        Reposition();

        text.text = x + "," + z;
        name = "HexCell_" + id.ToString();
    }

    void Reposition()
    {
        transform.localPosition = new Vector3(x * (innerRadius * 2f) + (((z + 1) % 2) * innerRadius) - innerRadius, outerRadius * 0.5f + (z * outerRadius * 1.5f), 0f);
    }

    public Vector3 center { get { return transform.position; } }

    public bool Inside(Vector3 p)
    {
        //calculates if a point (p) is inside the hexagon
        //doing this with math rather than collision allos for easier randomization of points and more performance

        const float sides = 6f; //easier to read
        const float angleOffset = Mathf.PI / sides;

        float apothem = outerRadius * Mathf.Cos(angleOffset); //distance from centre to middle of edge

        float r2 = Mathf.Sqrt(Mathf.Pow(p.x - center.x, 2) + Mathf.Pow(center.z - p.z, 2));
        float a = Mathf.Atan2((center.x - p.x), p.z - center.z); //get the angle between the test point and the origin

        return r2 <= (outerRadius + apothem) * 0.499f + (Mathf.Cos(a * sides) * (outerRadius - apothem) * 0.499f);
    }

    public Vector3 randomPoint
    {
        get
        {
            Vector3 pointInSquare = new Vector3(Random.Range(-innerRadius, innerRadius), 0, Random.Range(-outerRadius, outerRadius));
            return center + pointInSquare;
        }
    }

    public void Highlight(bool highlight)
    {
        graphics.sharedMaterial = highlight ? highlightMaterial : normalMaterial;
    }

    public bool IsNeighbour(HexCell cell)
    {
        //returns if another cell is its neighbour
        if(cell == this)
        {
            return false;
        }

        return Vector3.Distance(center, cell.center) < (outerRadius * 2f);
    }
}
