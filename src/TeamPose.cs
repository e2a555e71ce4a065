/*
 * Shows a team lineup. Each SetTeam call sets the flag sprite and recolors every player model; the
 * PlayerColors components are added on the first call only and reused after that.
 */
using System.Collections.Generic;
using UnityEngine;

public class TeamPose : MonoBehaviour {
    
    public Transform[] playersGraphics;
    List<PlayerColors> playerColors;
    public TeamData team;

    public SpriteRenderer flagRenderer;


    public void SetTeam(TeamData team) {
        this.team = team;
        team.CreateMaterials(true);
        flagRenderer.sprite = team.flag;
        if(playerColors == null) {
            playerColors = new List<PlayerColors>();
            foreach(Transform player in playersGraphics) {
                playerColors.Add(player.gameObject.AddComponent<PlayerColors>());
            }
        }

        foreach(PlayerColors colors in playerColors) {
            colors.SetColors(team);
        }
    }

}
