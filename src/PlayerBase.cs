/*
 * Shared behaviour of field players and keepers. It covers region choice, ball-range and position
 * tests, stamina, selection, state messages, kicks and scripted action sequences. Init places the
 * player on the bench and binds it to its team, properties, steering and the AutoList. Team(),
 * Pitch() and Ball() all go through the team, so Init must run first. Kick(Kick) turns a Kick into
 * a ball impulse, adding randomness and recording passes with the team. It then sets a cooldown
 * and notifies onKick. Action sequences live in properties.actions and are consumed from the
 * front.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;

public abstract class PlayerBase : MovingEntity
{
    /// <summary>
    /// Animator parameter ids, hashed once.
    /// </summary>
    private static readonly int PLAYER = Animator.StringToHash("Player");
    private static readonly int IN_GAME = Animator.StringToHash("InGame");
    private static readonly int RECOVER = Animator.StringToHash("Recover");

    /// <summary>
    /// Caracteristicas para el jugador
    /// </summary>
    public PlayerProperties properties;

    /// <summary>
    /// Set on every kick to one of two Prm values, chosen by the strength of the impulse.
    /// </summary>
    public float cooldown;

    /// <summary>
    /// Info adicional
    /// </summary>
    public object payload;

    public Action onRecover;

    /// <summary>
    /// Invoked at the end of every Kick(Kick) with the Kick, after inaccuracy has moved its target.
    /// </summary>
    public Action<Kick> onKick;

    /// <summary>
    /// Para saber cuáles son las regiones a las que el jugador pertenece por defecto
    /// </summary>
    protected int homeRegion
    {
        get
        {
            // In open play while the team attacks and the keeper lacks the ball, attackers always
            // use attackRegion. Other roles fall back to defenceRegion while the ball's distance
            // from their home goal is under 40% of the pitch width. Example: width 60 and ball 20
            // from goal gives 0.33, so defenceRegion.
            if (Pitch().GameOn() && team.IsAttacking() && !Pitch().GoalKeeperHasBall())
            {
                if (Role() != PlayerRole.Attacker)
                {
                    float ballDistancetoGoal = Vector3.Distance(Pitch().Ball().position, team.HomeGoal().Center());
                    float distanceRatio = ballDistancetoGoal / Pitch().PlayingArea().Width();
                    if (distanceRatio < 0.4f)
                    {
                        return properties.defenceRegion;
                    }
                }
                return properties.attackRegion;
            }
            else if (!Pitch().GameOn() || team.InKickoff())
            {
                // Before play starts or during the team's kickoff the kickoff region is used; at
                // any other time the defence region is used.
                return properties.kickoffRegion;
            }
            else
            {
                return properties.defenceRegion;
            }
        }
    }

    protected SoccerTeam team;

    protected SteeringBehaviors steering;

    /// <summary>
    /// Cached squared distance. It starts at float.MaxValue and changes only through
    /// SetDistSqToBall.
    /// </summary>
    protected float distSqToBall;

    /// <summary>
    /// Indica la fuerza máxima con la que el jugador puede conducir la bola
    /// </summary>
    protected float maxDribbleForce;

    protected bool atomic;

    // Constructor protegido para no poder crearlo directamente
    protected PlayerBase()
    {

    }

    protected bool jump;

    internal void Jump(Vector3 vel)
    {
        // Only upward velocities start a jump. GoalKeeper clears the flag once it is back at
        // ground height.
        if(vel.y <= 0)
        {
            Debug.LogError("Cant jump when y <= 0");
            return;
        }

        jump = true;
        velocity = vel;
    }

    /// <summary>
    /// Verifica si el jugador cuida al otro, para que no le den un pase ofensivo
    /// </summary>
    internal bool IsGuarding(PlayerBase opponentPlayer)
    {
        if (!HasActionSequence())
        {
            return false;
        }

        // Guarding means some queued DefenceInstruction names the opponent as player1 or player2.
        return properties.actions.Any(pa =>
        {
            DefenceInstruction instruction = pa as DefenceInstruction;
            return instruction != null && (instruction.player1 == opponentPlayer || instruction.player2 == opponentPlayer);
        });
    }

    /// <summary>
    /// Revisa si el jugador tiene la posesión de la bola
    /// </summary>
    public bool inPossession
    {
        get
        {
            // Possession is read from the ball, not stored on the player.
            return Pitch().Ball().PlayerPossession() == this;
        }
    }

    #region Inicializacion

    /// <summary>
    /// Inializa los valores del jugador, estos valores en el futuro estarán diferenciados entre cada jugador
    /// </summary>
    public virtual void Init(int id, SoccerTeam home_team, Vector3 heading, Vector3 velocity, PlayerProperties properties)
    {
        // Starts at the bench center with the radius and mass from properties. boundingRadius is
        // then replaced by Prm.playerRadius.
        Init(id, home_team.Pitch().Bench().center, properties.radius, velocity, heading, properties.Mass());
        team = home_team;
        distSqToBall = float.MaxValue;

        this.properties = properties;
        // Both regions are forced to 18 whatever properties held, and the steering target becomes
        // that region's center.
        properties.defenceRegion = 18;
        properties.attackRegion = 18;
        properties.player = this;
        boundingRadius = BaseGameEntity.Prm.playerRadius;

        SetMaxForce(properties.MaxPassForce());
        SetMaxSpeed(properties.MaxSpeedWithoutBall());

        // La clase de la héuristica del jugador se asigna a este jugador de fútbol
        steering = new SteeringBehaviors(this, team.Pitch(), Ball());
        steering.SetTarget(home_team.Pitch().GetHexRegion(properties.defenceRegion).center);

        // This registration is what GoalKeeper's overlap pass iterates.
        new AutoList<PlayerBase>().Add(this);

        if(properties.animator != null)
        {
            properties.animator.SetInteger(PLAYER, ID());
            properties.animator.SetBool(IN_GAME, properties.inGame);
        }

        // The velocity argument is overridden, so the player always starts still on the bench.
        velocity = Vector3.zero;
        position = Pitch().Bench().center;
    }
    #endregion

    #region IsSomething
    public bool IsThreatened()
    {
        // Revisa si tiene jugadores enemigos enfrente
        if (Team().Opponents() == null)
        {
            return false;
        }

        for (int i = 0; i < Team().Opponents().Players().Count; i++)
        {
            // Revisa las regiones humanas
            PlayerBase opp = Team().Opponents().Players()[i];
            // Goal distances are compared along x only. The threat test is a squared distance
            // below half of PlayerComfortZoneSq. Example: 64 gives a radius of about 5.66.
            if (opp.DistToHomeGoal() > DistToOppGoal())
            {
                // Si son mayores a la zona segura
                if ((Pos() - opp.Pos()).sqrMagnitude < BaseGameEntity.Prm.PlayerComfortZoneSq * .5f)
                {
                    return true;
                }
            }
            else if ((Pos() - opp.Pos()).sqrMagnitude < (BaseGameEntity.Prm.PlayerComfortZoneSq * .5f))
            {
                // Cuando está en tu propia mitad
                return true;
            }
        }

        return false;
    }
    public void TrackBall()
    {
        RotateHeadingToFacePosition(Pitch().Ball().position);
    }

    public void TrackTarget()
    {
        SetHeading((Steering().Target() - Pos()).normalized);
    }
    public void TrackPoint(Vector3 point)
    {
        SetHeading((point - Pos()).normalized);
    }
    public bool BallWithinKeeperRange()
    {
        // A ball higher than height plus range is out of reach. Otherwise the horizontal distance
        // to the ball's ground position decides.
        if(Ball().position.y > properties.height + BaseGameEntity.Prm.KeeperInBallRange)
        {
            return false;
        }

        // A strict comparison: a ball exactly at range does not count.
        return Vector3.Distance(Pos(), Ball().GroundPos()) < BaseGameEntity.Prm.KeeperInBallRange;
    }

    /// <summary>
    /// El jugador está en rango para patear
    /// </summary>
    public bool BallWithinKickingRange()
    {
        // A ball above the player's height cannot be kicked.
        if (Ball().position.y > properties.height)
        {
            return false;
        }

        return Vector3.Distance(Pos(), Ball().GroundPos()) < BaseGameEntity.Prm.PlayerKickingDistance;
    }
    public bool BallWithinReceivingRange()
    {
        return Vector3.Distance(Pos(), Ball().GroundPos()) < BaseGameEntity.Prm.BallWithinReceivingRange;
    }

    /// <summary>
    /// Verifica si el jugador está en su región
    /// </summary>
    public bool InHomeRegion()
    {
        return Pitch().GetHexRegion(homeRegion).Inside(Pos());
    }

    public bool isAheadOfAttacker()
    {
        // Compares x distances to the opponents' goal and requires the team to have a controlling
        // player.
        return Mathf.Abs(Pos().x - Team().OpponentsGoal().Center().x) < Mathf.Abs(Team().ControllingPlayer().Pos().x - Team().OpponentsGoal().Center().x);
    }

    /// <summary>
    /// Verifica si el jugador está en el punto objetivo
    /// </summary>
    public bool AtTarget()
    {
        // Se ignora la altura para evitar imprecisiones de float que hacían fallar la comparación
        return (new Vector3(Pos().x, 0, Pos().z) - Steering().Target()).magnitude < BaseGameEntity.Prm.PlayerInTargetRange;
    }

    /// <summary>
    /// ¿Es el jugador más cercano a la posición de la pelota en su equipo?
    /// </summary>
    public bool isClosestTeamMemberToBall()
    {
        return (Team().PlayerClosestToBall() == this);
    }

    /// <summary>
    /// Verifica que una posición esté enfrente del jugador
    /// </summary>
    public bool PositionInFrontOfPlayer(Vector3 pos)
    {
        Vector3 toSubject = pos - Pos();
        // A positive dot product means within 90° of the heading; exactly sideways counts as not
        // in front.
        if (V3.Dot(toSubject, Heading()) > 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// ¿Es este jugador el que está más cercano a la bola de entre los jugadores en cancha?
    /// </summary>
    public bool IsClosestPlayerOnPitchToBall()
    {
        // The player must be closest on its own team and strictly closer than the nearest
        // opponent. With no opponents, only the team test applies.
        return isClosestTeamMemberToBall() && (Team().Opponents() == null || DistSqToBall() < Team().Opponents().ClosestDistToBallSq());
    }

    public bool isControllingPlayer()
    {
        return (Team().ControllingPlayer() == this);
    }

    public bool InHotRegion()
    {
        // Within a third of the pitch length, along x, from the opponents' goal center. Example:
        // length 90 means within 30.
        return Mathf.Abs(Pos().x - Team().OpponentsGoal().Center().x) < Pitch().PlayingArea().Length() / 3;
    }
    #endregion

    #region Getters and Setters
    /// <summary>
    /// Devuelve el tipo de rol que tiene el jugador
    /// </summary>
    public PlayerRole Role()
    {
        return properties.role;
    }

    /// <summary>
    /// Calcula con base a la distancia a la bola, que tan cerca
    /// está el jugador y asigna un valor para saber cuál es el que está más cerca
    /// </summary>
    public float DistSqToBall()
    {
        return distSqToBall;
    }

    public void SetDistSqToBall(float val)
    {
        distSqToBall = val;
    }

    /// <summary>
    /// Devuelve la distancia hasta la red, devuelve la distancia en el eje X
    /// </summary>
    public float DistToOppGoal()
    {
        return Mathf.Abs(Pos().x - Team().OpponentsGoal().Center().x);
    }

    public float DistToOppGoal(Vector3 pos)
    {
        // Unlike the overload above, this is a full 3D distance from pos to the goal center.
        return (pos - Team().OpponentsGoal().Center()).magnitude;
    }

    public float DistToHomeGoal()
    {
        return Mathf.Abs(Pos().x - Team().HomeGoal().Center().x);
    }

    /// <summary>
    /// Devuelve la posición de la bola
    /// </summary>
    public Ball Ball()
    {
        return Team().Pitch().Ball();
    }

    public Vector3 GroundPos()
    {
        Vector3 v = position;
        v.y = 0;
        return v;
    }

    /// <summary>
    /// Devuelve la cancha actual
    /// </summary>
    public SoccerPitch Pitch()
    {
        return Team().Pitch();
    }


    /// <summary>
    /// Devuelve el procesador de datos de las heurísticas
    /// </summary>
    public SteeringBehaviors Steering()
    {
        return steering;
    }

    /// <summary>
    /// Devuelve la región natural del jugador
    /// </summary>
    public HexCell HomeRegion()
    {
        return Pitch().GetHexRegion(homeRegion);
    }

    /// <summary>
    /// Devuelve el equipo de fútbol del jugador
    /// </summary>
    public SoccerTeam Team()
    {
        return team;
    }

    /// <summary>
    /// Getter y Setter de la fuerza máxima que se le puede hacer a la pelota al driblear
    /// </summary>
    public float MaxDribbleForce()
    {
        return maxDribbleForce;
    }

    public void SetMaxDribbleForce(float force)
    {
        maxDribbleForce = force;
    }
    #endregion


    #region Sorts
    /// <summary>
    /// Ordena a los jugadores por distancia a la portería del oponente
    /// Este método es para usarse en un ordenamiento
    /// </summary>
    public static bool SortByDistanceToOpponentsGoal(PlayerBase p1, PlayerBase p2)
    {
        // These return bool, so they serve as less-than predicates and cannot be used directly as
        // Comparison delegates.
        return p1.DistToOppGoal() < p2.DistToOppGoal();
    }

    public static bool SortByReversedDistanceToOpponentsGoal(PlayerBase p1, PlayerBase p2)
    {
        return p1.DistToOppGoal() > p2.DistToOppGoal();
    }

    /// <summary>
    /// Obtiene la posición actual del jugador de acuerdo con la posición
    /// </summary>
    public HexCell CurrentRegion()
    {
        return Pitch().GetRegionForPosition(Pos());
    }
    #endregion

    #region Stamina
    /// <summary>
    /// Utiliza el stamina del jugador para ciertas acciones
    /// </summary>
    public void UseStamina(float value)
    {
        // Stamina always stays in [0,1]. Example: stamina 0.5, UseStamina(0.2) with multiplier 1.5
        // leaves 0.2.
        properties.stamina -= value * properties.staminaMultiplier;
        properties.stamina = Mathf.Clamp(properties.stamina, 0.0f, 1.0f);
    }

    public void RegainStamina(float value)
    {
        // Recovery is scaled by its own multiplier and capped at 1.
        properties.stamina += value * properties.staminaRecoveryRateMutilier;
        properties.stamina = Mathf.Clamp(properties.stamina, 0.0f, 1.0f);
    }
    #endregion

    #region Selected
    /// <summary>
    /// Se selecciona al jugador actual
    /// </summary>
    public void Select()
    {
        properties.selected = true;
    }

    public void Deselect()
    {
        properties.selected = false;
    }

    public bool Selected()
    {
        return properties.selected;
    }
    #endregion

    #region StateMachine
    /// <summary>
    /// Devuelve el estado actual del jugador
    /// </summary>
    public StatePlayer CurrentState()
    {
        // Without an animator no state is reported even if currentState is set, so HandleMessage
        // returns false.
        if (!properties.animator)
        {
            return null;
        }

        return properties.currentState;
    }

    /// <summary>
    /// Cuando le envian un mensaje a un jugador
    /// </summary>
    public override bool HandleMessage(Telegram msg)
    {
        StatePlayer state = CurrentState();
        // The message counts as handled only when the state's OnMessage returns true.
        if (state != null && state.OnMessage(this, msg))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Revisa si el estado actual es el que se le solicita al jugador
    /// </summary>
    public bool IsCurrentState(Type type)
    {
        if (properties.currentState == null)
        {
            return false;
        }

        // An exact type match, so a subclass of the requested state does not count. The animator
        // is not checked here.
        return properties.currentState.GetType() == type;
    }
    #endregion


    #region Kick

    private void Kick(Vector3 v)
    {
        // Example: with MaxDribbleForce 10, a magnitude above 11 gets cooldownAfterKick and
        // anything else gets cooldownAfterDribble.
        if (v.magnitude > properties.MaxDribbleForce() * 1.1f)
        {
            cooldown = BaseGameEntity.Prm.cooldownAfterKick;
        }
        else
        {
            cooldown = BaseGameEntity.Prm.cooldownAfterDribble;
        }
        Ball().Kick(v);
    }

    public void Kick(Kick kick)
    {
        Debug.Log(kick);
        // The sender is set to this player whatever the Kick carried.
        kick.sender = this;
        // Conducción
        if (kick.dribble)
        {
            // Dribble: direction times MaxDribbleForce, with no randomness and no active pass.
            Kick(kick.direction * properties.MaxDribbleForce());
        }

        // Disparo
        else if (kick.goalKick)
        {
            // In the tutorial, shots go exactly to the target.
            if (!PitchBuilder.instance.pitch.InTutorial())
            {
                // Shot height is random between 0 and 8. A random offset follows whose maximum
                // grows with distance; Mathf.Lerp clamps t at 1, so at or beyond MaxPassDistance
                // the offset reaches the full accuracy value. Example: accuracy 2 at half of
                // MaxPassDistance allows up to 1.
                kick.target.y = UnityEngine.Random.Range(0f, 8f);

                // Se randomiza para hacer misses
                kick.target += UnityEngine.Random.onUnitSphere * Mathf.Lerp(0, UnityEngine.Random.Range(0, properties.accuracy), kick.distance / properties.MaxPassDistance());
            }

            // The direction is recomputed from the moved target, and power comes from
            // MaxShootingForce, not kick.power.
            Kick(kick.direction * properties.MaxShootingForce());
        }
        // Pase por encima
        else if (kick.highKick)
        {
            // Se randomiza para hacer misses
            kick.target += UnityEngine.Random.onUnitSphere * Mathf.Lerp(0, UnityEngine.Random.Range(0, properties.accuracy), kick.distance / properties.MaxPassDistance());

            // For lofted kicks HitTargetByAngle derives the launch velocity from the ball's
            // current position; kick.power is not used.
            var direction = kick.target;
            if (kick.receiver != null)
            {
                // Near the opponent goal the ball is aimed at 1.1 times the receiver's height so
                // it arrives for a header; elsewhere it is aimed at 0.7 times.
                if (DistToOppGoal(kick.target) <= BaseGameEntity.Prm.DistanceFromGoalToPassHeader)
                {
                    direction.y = kick.receiver.Pos().y + kick.receiver.properties.height * 1.1f;
                    var res = V3.HitTargetByAngle(Ball().position, direction, Physics.gravity, 45);
                    Kick(res);
                }
                else
                {
                    direction.y = kick.receiver.Pos().y + kick.receiver.properties.height * .7f;
                    var res = V3.HitTargetByAngle(Ball().position, direction, Physics.gravity, 45);
                    Kick(res);
                }

                // Para verificar que el pase se haga
                team.SetActivePass(kick);
            }
            else
            {
                // Without a receiver the ball is aimed at ground level at 5° and rescaled to
                // Prm.MaxPassingForce, so the target sets only the direction.
                direction.y = 0;
                var res = V3.HitTargetByAngle(Ball().position, direction, Physics.gravity, 5);
                res = res.normalized * BaseGameEntity.Prm.MaxPassingForce;
                Kick(res);
            }
        }
        // Pase por al piso
        else
        {
            // Se randomiza para hacer misses
            kick.target += UnityEngine.Random.onUnitSphere * Mathf.Lerp(0, UnityEngine.Random.Range(0, properties.accuracy), kick.distance / properties.MaxPassDistance());

            // A ground pass uses MaxPassForce along the randomized direction, not kick.power, and
            // is then registered with the team.
            Kick(kick.direction * properties.MaxPassForce());

            // Para verificar que el pase se haga
            team.SetActivePass(kick);
        }

        // Fires for every kick type.
        if (onKick != null)
        {
            onKick(kick);
        }
    }
    #endregion

    #region Network
    /// <summary>
    /// Convierte el estado del jugador a un diccionario para mandarse por red
    /// </summary>
    /// <returns>Devuelve el diccionario</returns>
    public override Dictionary<string, object> ToDict()
    {
        return base.ToDict();
    }

    /// <summary>
    /// Carga la información proveida en el diccionario de datos
    /// </summary>
    public override void LoadDict(Dictionary<string, object> dict)
    {
        base.LoadDict(dict);

        // Loading any remote state marks the player as in the game.
        properties.inGame = true;
    }
    #endregion

    #region Actions
    public void PlayActionSequence(List<PlayerAction> actions)
    {
        // The previous sequence has Clear called on each action and is emptied. The caller's list
        // itself is then adopted, not copied.
        ClearActionSequence();

        if(actions != null && actions.Count > 0)
        {
            PlayerAction action = actions[0];
            PassMark pass = action as PassMark;
            // When the first action is a pass to this player ending more than 3 units away, a path
            // is prepended so the player first runs to the pass's end position.
            if (pass != null && pass.receiver == this)
            {
                Vector3 target = pass.endPosition;

                float distance = Vector3.Distance(target, position);
                if (distance > 3)
                {
                    // Points come about one unit apart. Example: distance 4.5 gives 5 steps at
                    // fractions 0 to 0.8, plus the target, for 6 points.
                    int steps = Mathf.CeilToInt(distance);
                    List<Vector3> lerpedPoints = new List<Vector3>();
                    for (int i = 0; i < steps; i++)
                    {
                        lerpedPoints.Add(Vector3.Lerp(position, target, 1f / steps * i));
                    }
                    lerpedPoints.Add(target);

                    PlayerPath path = PlayerActionsFactory.instance.CreatePlayerPath(this, lerpedPoints);
                    // ignoreConvert is set on this path before it is queued.
                    path.ignoreConvert = true;
                    actions.Insert(0, path);
                }
            }
        }

        properties.actions = actions;
    }

    public bool HasActionSequence()
    {
        return properties.actions != null && properties.actions.Count > 0;
    }

    /// <summary>
    /// Verifica si hay valores en la sequencia de i-ésimo el primero
    /// </summary>
    public PlayerAction GetCurrentAction()
    {
        if(!HasActionSequence())
        {
            return null;
        }

        // Only one finished action is dropped per call; a completed action behind it is still
        // returned.
        if(properties.actions[0].complete)
        {
            NextAction();

            if(!HasActionSequence())
            {
                return null;
            }
        }

        return properties.actions[0];
    }

    public PlayerAction GetNextAction()
    {
        if (!HasActionSequence())
        {
            return null;
        }

        // Reads the second entry directly, without dropping a completed first action.
        if(properties.actions.Count < 2)
        {
            return null;
        }

        return properties.actions[1];
    }

    public void NextAction()
    {
        if(!HasActionSequence())
        {
            return;
        }

        properties.actions.RemoveAt(0);
    }

    public void ClearActionSequence()
    {
        if (!HasActionSequence())
        {
            return;
        }

        if(properties.actions != null)
        {
            properties.actions.ForEach(action => action.Clear());
        }

        // Emptied in place, so any other holder of the same list also sees it empty.
        properties.actions.Clear();
    }

    public void SetAtomic(bool atomic)
    {
        this.atomic = atomic;
    }

    public bool GetAtomic ()
    {
        return atomic;
    }
    #endregion

    public void Recover()
    {
        if (inPossession)
        {
            Ball().FreePossession();
        }

        // Requires properties.animator to be set.
        properties.animator.SetTrigger(RECOVER);
    }

    public void LeaveGame()
    {
        properties.inGame = false;
        // Players who leave go to the bench center.
        SetPos(Pitch().Bench().center);
    }
}
