/*
 * Paints a player model in a team's colours. It finds a PlayerMapper among its children, gives the
 * team's materials to the mapper's three renderer groups, and then sets the front and back badge
 * sprites.
 */
using UnityEngine;

public class PlayerColors : MonoBehaviour
{
    PlayerMapper mapper;


    public void SetColors(TeamData team)
    {
        if (mapper == null)
        {
            // The mapper is looked up once and cached; passing true lets the search also find a
            // mapper on an inactive child.
            mapper = GetComponentInChildren<PlayerMapper>(true);
        }
        if (mapper == null)
        {
            // A model without a mapper is left unpainted.
            return;
        }
        // Materials carry over from one group to the next: with one material all three groups get
        // it, and with two, groups two and three share the second. An empty materials array throws
        // here.
        Material material = team.materials[0];
        foreach (Renderer r in mapper.color1)
        {
            r.material = material;

        }
        if (team.materials.Length > 1)
        {
            material = team.materials[1];
        }
        foreach (Renderer r in mapper.color2)
        {
            r.material = material;
        }
        if (team.materials.Length > 2)
        {
            material = team.materials[2];
        }
        foreach (Renderer r in mapper.color3)
        {
            r.material = material;
        }

        if (mapper.frontSprite != null)
        {
            mapper.frontSprite.sprite = team.frontSprite;
            // Resets any tint so the team sprite shows in its own colours.
            mapper.frontSprite.color = Color.white;
        }
         
        if (mapper.backSprite != null)
        {
            mapper.backSprite.sprite = team.backSprite;
        }
    }
    

}
