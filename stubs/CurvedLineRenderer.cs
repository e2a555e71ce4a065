// Stand-in for the CurvedLineRenderer script the game uses (its own copy is not here): it would
// redraw a debug curve through its CurvedLinePoint children in the editor; here it draws nothing.
using UnityEngine;

public class CurvedLineRenderer : MonoBehaviour
{
	public void Update() { }
}
