/*
 * Builds a width × height grid of hex cells as children and keeps them in an array indexed by
 * coordinates and in a dictionary keyed by id, for lookup by coordinates, id or world position.
 */
using System.Collections.Generic;
using UnityEngine;

public class HexGrid : MonoBehaviour
{
    public int width;
    public int height;
    public float scale;
    public GameObject cellPrefab;

    public HexCell[] cells;
    private Dictionary<int, HexCell> cellsDict;

    public HexCell bench;

    public int CellIndex(int x, int z)
    {
        // Cells are stored column by column, e.g. with height 5 cell (2,3) is at 3 + 2 × 5 = 13.
        return z + x * height;
    }

    public int size
    {
        get
        {
            return width * height;
        }
    }

    public void Build()
    {
        // Moves the grid back by half the field width and height.
        transform.position = new Vector3(PitchBuilder.instance.fieldWidth * -0.5f, 0,  PitchBuilder.instance.fieldHeight * -0.5f);

        cellsDict = new Dictionary<int, HexCell>();

        cells = new HexCell[size];
        for (int x = 0; x < width; x++)
        {
            for (int z = 0; z < height; z++)
            {
                GameObject go = Instantiate(cellPrefab, transform.position, Quaternion.Euler(0, 0, 0), transform);
                cells[CellIndex(x, z)] = go.GetComponent<HexCell>();
                // Ids count down from the index, e.g. on a 4 × 5 grid index 0 gets id 20 and the
                // last index gets 1.
                cells[CellIndex(x, z)].id = size - CellIndex(x, z);
                cells[CellIndex(x, z)].outerRadius = scale;
                cells[CellIndex(x, z)].SetCoordinates(x, z);

                cellsDict[cells[CellIndex(x, z)].id] = cells[CellIndex(x, z)];
            }
        }
    }

    public HexCell GetCellById(int id)
    {
        // Throws KeyNotFoundException for an id not in the grid, and fails before Build has run.
        return cellsDict[id];
    }

    public HexCell GetCell(int x, int z)
    {
        return cells[CellIndex(x, z)];
    }

    public HexCell GetHexForPosition(Vector3 position)
    {
        // This linear scan returns the first cell whose Inside check passes, or null when no cell
        // contains the point.
        for (int i = 0; i < size; ++i)
        {
            if(cells[i].Inside(position))
            {
                return cells[i];
            }
        }
        return null;
    }
}
