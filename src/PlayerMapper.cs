/*
 * Holds the renderer groups and badge sprites that PlayerColors paints with team materials.
 */
using UnityEngine;

public class PlayerMapper : MonoBehaviour
{


    public Renderer[] color1;
    public Renderer[] color2;
    public Renderer[] color3;
    public SpriteRenderer frontSprite;
    public SpriteRenderer backSprite;


}
