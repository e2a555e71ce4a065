/*
 * Drives a player's on-screen model from its simulation object. Start waits until player is
 * assigned, destroys this object for players who are not in the game, links kick, tackle and
 * celebration events to animator parameters, and tints the shirts when the parent has no
 * PlayerColors. Update turns the model to face the player's heading, fills the debug labels,
 * copies steering data into public fields for the Inspector, and colours the selection marker for
 * human teams. OnDestroy removes the same handlers, and SetGraphicsPrefab swaps the model and
 * finds its animator and shirt renderers again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class PlayerRenderer : MonoBehaviour
{
    public bool debug;
    public Transform graphics;
    public PlayerBase player;
    public TextMesh stateText;
    public TextMesh idText;
    public SpriteRenderer marker;
    public PitchBuilder pitchBuilder;
    public Renderer[] shirtRenderers;
    Color color;
    public StaminaMeter staminaMeter;
    public bool pursuit;
    public bool arrive;
    public bool seek;
    public bool interposePlayerAndGoal;
    public bool interposeBall;
    public bool separation;

    public PlayerProperties properties
    {
        get
        {
            return player.properties;
        }
    }

    public float sideComponent;
    public float forwardComponent;

    /// <summary>
    /// Animator parameter names are hashed once so the per-frame SetFloat and SetTrigger calls skip
    /// string lookups. These strings must match the controller's parameter names exactly.
    /// </summary>
    private static readonly int SPEED = Animator.StringToHash("speed");
    private static readonly int TACKLE = Animator.StringToHash("slide");
    private static readonly int HAPPY = Animator.StringToHash("happy");
    private static readonly int SAD = Animator.StringToHash("sad");
    private static readonly int KICK = Animator.StringToHash("kick");
    private static readonly int HiGHKICK = Animator.StringToHash("hightKick");
    private static readonly int KNEEKICK = Animator.StringToHash("kneeKick");
    private static readonly int PASS = Animator.StringToHash("pass");
    private static readonly int CHEST = Animator.StringToHash("chest");
    private static readonly int HEAD = Animator.StringToHash("header");

    Animator anim;

    public Vector3 velocity;
    public float velocityMagnitude;
    public bool velocityIsZero;
    public bool atTraget;
    public Vector3 steeringForce;
    public Vector3 target;
    public Vector3 pos;

    private void Awake()
    {
        // Takes the animator from the starting model; SetGraphicsPrefab repeats this lookup after
        // swapping the model so the handlers drive the new one.
        anim = graphics.GetComponentInChildren<Animator>();
    }

    IEnumerator Start()
    {
        // Setup is held back until player has been assigned to this component.
        yield return new WaitUntil(()=> { return player != null; });

        if (player != null)
        {
            staminaMeter.Show(false);
        }
        // Destroy takes effect at the end of the frame, so the subscriptions below still run and
        // are removed again by OnDestroy.
        if (!player.properties.inGame)
        {
            Destroy(gameObject);
        }


        player.onKick += OnKick;

        if (player is FieldPlayer)
        {
            ((FieldPlayer)player).onTackle += OnTackle;
        }

        // The team's own celebration plays the happy animation, while the opponents' celebration
        // plays the sad one.
        player.Team().onCelebrate += OnCelebrate;
        player.Team().onCelebrateOver += OnCelebrateOver;
        if (player.Team().Opponents()!= null)
        {
            player.Team().Opponents().onCelebrate += OnSad;
            player.Team().Opponents().onCelebrateOver += OnSadOver;

        }
        // Turns the marker to face up, lowers it to a height of 0.2 just above the pitch, and
        // keeps it hidden until Update gives it a colour.
        marker.transform.rotation = Quaternion.LookRotation(Vector3.up, Vector3.up);
        marker.transform.position = new Vector3(marker.transform.position.x, .2f, marker.transform.position.z);
        marker.enabled = false;
        // This fallback colouring applies only when no PlayerColors on the parent handles team
        // materials: blue for the blue team, red otherwise. The same colour is used for the target
        // gizmos.
        if (transform.parent.gameObject.GetComponent<PlayerColors>() == null)
        {
            if (player.Team().Color() == SoccerTeam.TeamColor.Blue)
            {
                color = Color.blue;
            }
            else
            {
                color = Color.red;
            }
            foreach (Renderer renderer in shirtRenderers)
            {
                if (renderer == null)
                {
                    continue;
                }
                renderer.material.color = color;
            }
        }
    }

    void OnTackle()
    {
        anim.SetTrigger(TACKLE);
    }

    void OnCelebrate(SoccerTeam team)
    {
        anim.SetBool(HAPPY, true);
    }

    void OnCelebrateOver(SoccerTeam team)
    {
        anim.SetBool(HAPPY, false);
    }

    void OnSad(SoccerTeam team)
    {
        anim.SetBool(SAD, true);
    }

    void OnSadOver(SoccerTeam team)
    {
        anim.SetBool(SAD, false);
    }

    void OnKick(Kick kick)
    {
        // A ball above height 2 means a header whatever the kick type; goal kicks and high kicks
        // play the full kick animation, and everything else plays the pass animation.
        if (player.Ball().position.y > 2)
        {
            anim.SetTrigger(HEAD);
            return;
        }
        if (kick.goalKick || kick.highKick)
        {
            anim.SetTrigger(KICK);
            return;
        }
        anim.SetTrigger(PASS);
    }

    private void Update()
    {
        if (player == null)
        {
            return;
        }
        staminaMeter.value = player.properties.stamina;
        // The goalkeeper faces the ball, or the centre of the opponents' goal while holding it.
        // Atan2(z, x) gives the angle in the ground plane; for example, a direction of (0,0,1)
        // gives 90 degrees.
        if (player.Role() == PlayerRole.GoalKeeper)
        {
            float angle;
            if (!player.inPossession)
            {
                Vector3 dir = player.Ball().position - player.Pos();
                dir.Normalize();
                angle = Mathf.Atan2(dir.z, dir.x) * Mathf.Rad2Deg;
            }
            else
            {
                Vector3 dir = player.Team().OpponentsGoal().Center() - player.Pos();
                dir.Normalize();
                angle = Mathf.Atan2(dir.z, dir.x) * Mathf.Rad2Deg;
            }
            graphics.rotation = Quaternion.Euler(90, 0, angle);
        }
        else
        {
            // Field players simply face their heading, using the same angle formula.
            graphics.rotation = Quaternion.Euler(90, 0, (Mathf.Atan2(player.Heading().z, player.Heading().x) * Mathf.Rad2Deg));
        }
        // Label priority is the current state's class name, then max speed and current speed, then
        // blank. When showStates is on but the state is null, the previous text stays.
        if (SoccerPrm.instance.showStates)
        {
            if (player.properties.currentState != null)
            {
                stateText.text = player.properties.currentState.GetType().ToString();
            }
        }
        else if (SoccerPrm.instance.showSpeeds)
        {
            stateText.text = player.MaxSpeed().ToString() + "  " + player.Velocity().magnitude;
        }
        else
        {
            stateText.text = string.Empty;
        }
        if (SoccerPrm.instance.showIds)
        {
            idText.text = player.ID().ToString() + " " + player.properties.playerName;
        }
        else if (SoccerPrm.instance.showNames)
        {
            idText.text = player.properties.playerName;
        }
        else
        {
            idText.text = string.Empty;
        }
        // These public fields copy steering state each frame so it can be watched in the
        // Inspector.
        pursuit = player.Steering().On(SteeringBehaviors.BehaviorType.Pursuit);
        arrive = player.Steering().On(SteeringBehaviors.BehaviorType.Arrive);
        interposeBall = player.Steering().On(SteeringBehaviors.BehaviorType.InterposeBall);
        interposePlayerAndGoal = player.Steering().On(SteeringBehaviors.BehaviorType.InterposePlayerAndHomeGoal);
        seek = player.Steering().On(SteeringBehaviors.BehaviorType.Seek);
        separation = player.Steering().On(SteeringBehaviors.BehaviorType.Separation);
        // The animator's speed parameter receives the raw velocity magnitude, which blends the run
        // animation.
        anim.SetFloat(SPEED, player.Velocity().magnitude);
        sideComponent = player.Steering().SideComponent();
        forwardComponent = player.Steering().ForwardComponent();
        velocity = player.Velocity();
        velocityIsZero = V3.IsZero(player.Velocity());
        atTraget = player.AtTarget();
        steeringForce = player.Steering().Force();
        target = player.Steering().Target();
        pos = player.Pos();
        velocityMagnitude = velocity.magnitude;
        // The model's scale follows properties.Scale() every frame, so a change in the player's
        // properties resizes it at once.
        transform.localScale = Vector3.one * properties.Scale();


        // Marker rules for the human team: yellow for the selected player, the controlling player
        // or the team's Defender(); white for the pass receiver, or for the player closest to the
        // ball while defending or at kick-off. Any other player's marker is hidden, unless time is
        // frozen.
        if (player.Team().IsHuman())
        {

            if (properties.selected)
            {
                SetMarkerColor(Color.yellow);
            }
            else if (player.isControllingPlayer() || player.Team().Defender() == player)
            {
                SetMarkerColor(Color.yellow);
            }
            else if (player.Team().passSelector.receiver == player)
            {
                SetMarkerColor(Color.white);
            }
            else if ((player.Team().IsDefending() || player.Team().InKickoff()) && player.isClosestTeamMemberToBall())
            {
                SetMarkerColor(Color.white);
            }
            else if (Time.timeScale <= float.Epsilon)
            {
                if (marker.enabled)
                {
                    marker.enabled = true;
                }
            }
            else
            {
                if (marker.enabled)
                {
                    marker.enabled = false;
                }
                // Returning here skips the final enable below.
                return;
            }
            // Every branch that sets a colour, and the frozen case, ends here with the marker
            // shown.
            if (!marker.enabled)
            {
                marker.enabled = true;
            }
        }
    }

    public void SetMarkerColor(Color color)
    {
        marker.color = color;
    }

    private void OnDrawGizmos()
    {
        if (player == null)
        {
            return;
        }

        // Draws a line from the player to its steering target and a circle of the player's
        // bounding radius around that target.
        if (SoccerPrm.instance.showTargets)
        {
            Debug.DrawLine(player.Pos(), player.Steering().Target(), color);
            DebugExtension.DrawCircle(player.Steering().Target(), Vector3.up, color, player.BRadius());

        }
        
       

    }

    /// <summary>
    /// Mirrors Start's subscriptions, checking team and opponents for null before unsubscribing.
    /// </summary>
    private void OnDestroy()
    {
        if (player == null)
        {
            return;
        }

        player.onKick -= OnKick;
        if (player is FieldPlayer)
        {
            ((FieldPlayer)player).onTackle -= OnTackle;
        }

        if (player.Team() != null)
        {
            player.Team().onCelebrate -= OnCelebrate;
            player.Team().onCelebrateOver -= OnCelebrateOver;

            if (player.Team().Opponents() != null)
            {
                player.Team().Opponents().onCelebrate -= OnSad;
                player.Team().Opponents().onCelebrateOver -= OnSadOver;
            }
        }
    }

    /// <summary>
    /// Replaces the model: the old graphics object is destroyed, and the prefab is created as a
    /// child at the local origin with unit scale and identity world rotation.
    /// </summary>
    public void SetGraphicsPrefab(GameObject prefab)
    {
        if (graphics != null)
        {
            Destroy(graphics.gameObject);
        }
        GameObject tmp = GameObject.Instantiate(prefab, transform.position, transform.rotation, transform);
        tmp.transform.localPosition = Vector3.zero;
        tmp.transform.localScale = Vector3.one;
        tmp.transform.rotation = Quaternion.identity;
        graphics = tmp.transform;
       
        anim = graphics.GetComponentInChildren<Animator>();

        // Shirt renderers are found by object name: any renderer whose object name contains
        // "sleeve" or "torso", case-sensitive. For example, "left_sleeve" matches but "Sleeve"
        // does not.
        List<Renderer> rs = new List<Renderer>(graphics.GetComponentsInChildren<Renderer>());

        List<string> names = new List<string> { "sleeve", "torso" };

        shirtRenderers = rs.Where(r => names.Any(n => r.gameObject.name.Contains(n))).ToArray();
    }
}
