/*
 * Creates the renderer object for a player action. Each Create method instantiates its prefab
 * under the pitch's play area, fetches the renderer component and hands it the action; the
 * renderer then tracks the action through its events. CreateRenderer dispatches on the runtime
 * type and returns null for other action types. A second instance destroys its own object and
 * keeps the first.
 */
using UnityEngine;

public class PlayerActionsRendererFactory : MonoBehaviour
{
    public static PlayerActionsRendererFactory instance;
    public GameObject passMarkPrefab;
    public GameObject playerPathPrefab;
    public GameObject defenceInstructionPrefab;

    void Awake()
    {
        if(instance != null)
        {
            Destroy(gameObject);
            Debug.LogWarning("Singleton violation");
        }
        else
        {
            instance = this;
        }
    }

    public PlayerPathRenderer CreatePlayerPath(PlayerPath playerPath)
    {
        GameObject gameObject = Instantiate(playerPathPrefab, PitchBuilder.instance.playArea);
        PlayerPathRenderer playerPathRenderer = gameObject.GetComponent<PlayerPathRenderer>();
        playerPathRenderer.SetPlayerPath(playerPath);
        return playerPathRenderer;
    }

    public PassMarkRenderer CreatePassMark(PassMark passMark)
    {
        GameObject gameObject = Instantiate(passMarkPrefab, PitchBuilder.instance.playArea);
        PassMarkRenderer passMarkRenderer = gameObject.GetComponent<PassMarkRenderer>();
        passMarkRenderer.Set(passMark);
        return passMarkRenderer;
    }

    public DefenceInstructionRenderer CreateDefenceInstruction(DefenceInstruction defenceInstruction)
    {
        GameObject gameObject = Instantiate(defenceInstructionPrefab, PitchBuilder.instance.playArea);
        DefenceInstructionRenderer renderer = gameObject.GetComponent<DefenceInstructionRenderer>();
        renderer.Set(defenceInstruction);
        return renderer;
    }

    public MonoBehaviour CreateRenderer(PlayerAction action)
    {
        // Types are checked in order, PassMark, then PlayerPath, then DefenceInstruction, and the
        // first match wins.
        if(action is PassMark)
        {
            return CreatePassMark((PassMark)action);
        }
        else if(action is PlayerPath)
        {
            return CreatePlayerPath((PlayerPath)action);
        }
        else if(action is DefenceInstruction)
        {
            return CreateDefenceInstruction((DefenceInstruction)action);
        }

        return null;
    }
}
