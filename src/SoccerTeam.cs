/*
 * One side of a match: its players, made from its deck, and what they share. Each update measures
 * who is closest to the ball, keeps the team's phase (kickoff until a team first gains control,
 * then attacking while it holds the ball and defending once the opponents take it), scores the
 * spots a supporting attacker can run to and sends him there, and ends a celebration. When the
 * team gains control, or finishes a sequence still holding the ball, the AI plays a sequence from
 * the playbook and a human team stops for a tactic break (once its breaks are used up, it plays the
 * playbook as the AI does). It also answers the queries the players' states ask: safe kicks and
 * shots, whom to mark, who is nearest a point, which side is ours.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SoccerTeam
{
    public enum TeamColor { Red, Blue }

    private enum Phase { Kickoff, Attacking, Defending }

    /// <summary>
    /// Seconds a team celebrates a goal before play goes on.
    /// </summary>
    private static readonly float CelebrationTime = 3f;

    public Action<SoccerTeam> onCelebrate;
    public Action<SoccerTeam> onCelebrateOver;
    public Action onClearActionSequence;
    public Action<ActionSequence> onPlaySequence;
    /// <summary>
    /// Human team only: the player it controls (the one with the ball, else the one closest to it)
    /// has changed.
    /// </summary>
    public Action<PlayerProperties> onChangeSelectedPlayer;

    public Deck deck;
    public Formation attackFormation;
    public Formation defenceFormation;
    public Formation kickoffFormation;
    /// <summary>
    /// Mirrors formation slots into regions: 0 for blue, 17 for red.
    /// </summary>
    public int regionModifier;
    public PassSelector passSelector;
    /// <summary>
    /// Tactic breaks taken during the current attack.
    /// </summary>
    public int breakNum;

    private Goal homeGoal;
    private SoccerPitch pitch;
    private TeamColor color;
    private SoccerTeam opponents;
    private List<PlayerBase> players = new List<PlayerBase>();

    private PlayerBase controllingPlayer;
    private PlayerBase supportingPlayer;
    private PlayerBase playerClosestToBall;
    private PlayerBase lastPlayerToKick;
    private PlayerBase defender;
    private PlayerBase selectedPlayer;
    private float distSqToBallOfClosestPlayer = float.MaxValue;
    private Kick activePass;

    private ActionSequence sequence;
    private bool hadActionSequence;

    private Phase phase = Phase.Kickoff;
    private bool celebrating;
    private float celebrationEnd;

    private Regulator supportSpotRegulator;
    private Regulator shootingSpotRegulator;
    private List<Vector3> supportSpots;
    private Vector3 supportSpot;
    private Vector3 shootingSpot;
    private bool hasShootingSpot;

    private static SoccerPrm Prm { get { return SoccerPrm.instance; } }
    private static MessageDispatcher Dispatcher { get { return MessageDispatcher.Instance(); } }

    public SoccerTeam(Goal homeGoal, SoccerPitch pitch, TeamColor color, Deck deck)
    {
        this.homeGoal = homeGoal;
        this.pitch = pitch;
        this.color = color;
        this.deck = deck;
        regionModifier = color == TeamColor.Blue ? 0 : 17;
        passSelector = new PassSelector();

        foreach (PlayerProperties properties in deck.players)
        {
            players.Add(PlayerFactory.CreatePlayer(properties, this));
        }

        if (deck.defaultFormationGO != null)
        {
            FormationsManager.instance.SetDeckFormations(this);
        }
        else
        {
            FormationsManager.instance.SetFormations(this);
        }

        // The formations decide who plays: the players they place, and the keeper.
        foreach (PlayerBase player in players)
        {
            player.properties.inGame = player.Role() == PlayerRole.GoalKeeper || IsPlaced(player);
            if (!player.properties.inGame)
            {
                player.LeaveGame();
            }
        }

        supportSpotRegulator = new Regulator(Prm.SupportSpotUpdateFreq, "SupportSpot");
        shootingSpotRegulator = new Regulator(Prm.ShootingSpotUpdateFreq, "ShootingSpot");
        CreateSupportSpots();
        supportSpot = supportSpots.Count > 0 ? supportSpots[supportSpots.Count / 2] : OpponentsGoal().Center();
    }

    private bool IsPlaced(PlayerBase player)
    {
        foreach (Formation f in new[] { attackFormation, defenceFormation, kickoffFormation })
        {
            if (f != null && f.players != null && Array.IndexOf(f.players, player) >= 0)
            {
                return true;
            }
        }
        return false;
    }

    #region Update
    public void DoUpdate()
    {
        Dispatcher.DispatchDelayedMessages();

        CalculateClosestPlayerToBall();

        // The ball may have gone to someone else without passing through a free ball.
        if (controllingPlayer != null && Ball().PlayerPossession() != controllingPlayer)
        {
            controllingPlayer = null;
        }

        // A pass nobody has taken is forgotten once it should have arrived.
        if (activePass != null && Time.time > activePass.estOverTime)
        {
            activePass = null;
        }

        // Before the kick-off (a tutorial lets a field player take the ball then) no one attacks yet.
        if (pitch.GameOn())
        {
            UpdatePhase();
        }

        defender = IsDefending() ? ClosestFieldPlayerToBall() : null;

        if (IsAttacking() && InControl() && !HasActionSequence())
        {
            FindSupport();
        }

        if (!pitch.GameOn() && InKickoff() && !celebrating && AllPlayersAtHome() && (opponents == null || opponents.AllPlayersAtHome()))
        {
            pitch.SetGameOn();
        }

        if (celebrating && Time.time >= celebrationEnd)
        {
            celebrating = false;
            if (onCelebrateOver != null)
            {
                onCelebrateOver(this);
            }
        }

        if (IsHuman())
        {
            PlayerBase selected = controllingPlayer != null ? controllingPlayer : playerClosestToBall;
            if (selected != selectedPlayer)
            {
                selectedPlayer = selected;
                if (onChangeSelectedPlayer != null)
                {
                    onChangeSelectedPlayer(selected != null ? selected.properties : null);
                }
            }
        }

        hadActionSequence = HasActionSequence();
    }

    private void UpdatePhase()
    {
        if (InControl())
        {
            if (phase != Phase.Attacking)
            {
                phase = Phase.Attacking;
                ClearActionSequence();
                pitch.ClearActivePass();
                NextAttack();
            }
            else if ((hadActionSequence || controllingPlayer.Role() == PlayerRole.GoalKeeper) && !HasActionSequence())
            {
                // The sequence is over and the ball is still ours, or the keeper holds it (after a
                // goal) and needs one to put it back in play.
                NextAttack();
            }
        }
        else if (opponents != null && opponents.InControl() && phase != Phase.Defending)
        {
            phase = Phase.Defending;
            breakNum = 0;
            supportingPlayer = null;
            ClearActionSequence();
            if (IsHuman())
            {
                // The opponents have just started their sequence, and their players act on it in
                // this step, after the break has begun; the break's Done puts the pitch back as it
                // was at its start, so they start again from there.
                opponents.ClearActionSequence();
                pitch.DesignDefence(this);
            }
        }
    }

    /// <summary>
    /// A human team stops to design a sequence while it has breaks left; else, as the AI, it plays
    /// the playbook's best sequence.
    /// </summary>
    private void NextAttack()
    {
        if (IsHuman() && breakNum < Prm.stopsPerAttack)
        {
            pitch.DesignAttack(this);
            return;
        }

        if (PlayBook.instance == null)
        {
            return;
        }
        ActionSequence best = PlayBook.instance.FindBestSequence(this);
        if (best != null)
        {
            pitch.PlayActionSequence(this, best);
        }
    }

    private void CalculateClosestPlayerToBall()
    {
        float closestSoFar = float.MaxValue;
        playerClosestToBall = null;
        foreach (PlayerBase player in players)
        {
            if (!player.properties.inGame)
            {
                player.SetDistSqToBall(float.MaxValue);
                continue;
            }
            float dist = (player.Pos() - Ball().position).sqrMagnitude;
            player.SetDistSqToBall(dist);
            if (dist < closestSoFar)
            {
                closestSoFar = dist;
                playerClosestToBall = player;
            }
        }
        distSqToBallOfClosestPlayer = closestSoFar;
    }

    private PlayerBase ClosestFieldPlayerToBall()
    {
        PlayerBase closest = null;
        foreach (PlayerBase player in FieldPlayers())
        {
            if (closest == null || player.DistSqToBall() < closest.DistSqToBall())
            {
                closest = player;
            }
        }
        return closest;
    }

    private bool AllPlayersAtHome()
    {
        foreach (PlayerBase player in players)
        {
            if (player.properties.inGame && !player.InHomeRegion())
            {
                return false;
            }
        }
        return true;
    }
    #endregion

    #region Support
    /// <summary>
    /// A grid of NumSupportSpotsX by NumSupportSpotsY spots over the opponents' half.
    /// </summary>
    private void CreateSupportSpots()
    {
        supportSpots = new List<Vector3>();
        Region area = pitch.PlayingArea();
        float halfWidth = area.Width() * 0.5f * 0.9f;
        float height = area.Height() * 0.8f;
        float direction = Mathf.Sign(OpponentsGoal().Center().x - area.Center().x);
        int nx = Mathf.Max(Prm.NumSupportSpotsX, 0);
        int nz = Mathf.Max(Prm.NumSupportSpotsY, 0);
        for (int x = 0; x < nx; x++)
        {
            for (int z = 0; z < nz; z++)
            {
                float px = area.Center().x + direction * halfWidth * (x + 0.5f) / nx;
                float pz = area.Center().z - height * 0.5f + height * (z + 0.5f) / nz;
                supportSpots.Add(new Vector3(px, 0, pz));
            }
        }
    }

    /// <summary>
    /// Scores every spot for a supporting attacker and keeps the best: a safe pass there, a shot
    /// from there, a good distance from the ball holder, near the current supporter, ahead of the
    /// attacker.
    /// </summary>
    private void DetermineBestSupportingPosition()
    {
        if (controllingPlayer == null)
        {
            return;
        }
        float optimalDistance = pitch.PlayingArea().Width() * 0.2f;
        float bestScore = float.MinValue;
        foreach (Vector3 spot in supportSpots)
        {
            float score = 1f;

            Kick pass = new Kick() { from = controllingPlayer.Pos(), target = spot, power = controllingPlayer.properties.MaxPassForce() };
            if (IsKickSafeFromAllOpponents(pass))
            {
                score += Prm.Spot_PassSafeScore;
            }

            if (CanShoot(spot, Prm.MaxShootingForce) != null)
            {
                score += Prm.Spot_CanScoreFromPositionScore;
            }

            float dist = Vector3.Distance(controllingPlayer.Pos(), spot);
            float temp = Mathf.Abs(optimalDistance - dist);
            if (temp < optimalDistance)
            {
                score += Prm.Spot_DistFromControllingPlayerScore * (optimalDistance - temp) / optimalDistance;
            }

            if (supportingPlayer != null)
            {
                float toSupporter = Vector3.Distance(supportingPlayer.Pos(), spot);
                score += Prm.Spot_ClosenessToSupportingPlayerScore * Mathf.Max(0f, 1f - toSupporter / pitch.PlayingArea().Width());
            }

            if (Mathf.Abs(spot.x - OpponentsGoal().Center().x) < Mathf.Abs(controllingPlayer.Pos().x - OpponentsGoal().Center().x))
            {
                score += Prm.Spot_AheadOfAttackerScore;
            }

            if (score > bestScore)
            {
                bestScore = score;
                supportSpot = spot;
            }
        }
    }

    /// <summary>
    /// Sends the best supporting attacker to the support spot, and the one he replaces home.
    /// </summary>
    private void FindSupport()
    {
        if (supportSpotRegulator.isReady())
        {
            DetermineBestSupportingPosition();
        }

        PlayerBase best = DetermineBestSupportingAttacker();
        if (best == null || best == supportingPlayer)
        {
            return;
        }
        if (supportingPlayer != null)
        {
            Dispatcher.DispatchMsg(MessageDispatcher.SEND_MSG_IMMEDIATELY, -1, supportingPlayer.ID(), MessageTypes.Msg_GoHome);
        }
        supportingPlayer = best;
        Dispatcher.DispatchMsg(MessageDispatcher.SEND_MSG_IMMEDIATELY, -1, best.ID(), MessageTypes.Msg_SupportAttacker);
    }

    /// <summary>
    /// The attacker nearest the support spot, else any field player, leaving out the ball holder.
    /// </summary>
    private PlayerBase DetermineBestSupportingAttacker()
    {
        PlayerBase best = null;
        float closestSoFar = float.MaxValue;
        foreach (bool attackersOnly in new[] { true, false })
        {
            foreach (PlayerBase player in FieldPlayers())
            {
                if (player == controllingPlayer || (attackersOnly && player.Role() != PlayerRole.Attacker))
                {
                    continue;
                }
                float dist = (player.Pos() - supportSpot).sqrMagnitude;
                if (dist < closestSoFar)
                {
                    closestSoFar = dist;
                    best = player;
                }
            }
            if (best != null)
            {
                break;
            }
        }
        return best;
    }

    public Vector3 GetSupportSpot()
    {
        return supportSpot;
    }

    /// <summary>
    /// A spot in front of the opponents' goal to carry the ball to and shoot from: the one on an
    /// arc within shooting distance that scores best for a safe shot and nearness to the player.
    /// </summary>
    public Vector3 GetShootingSpot(PlayerBase player)
    {
        if (hasShootingSpot && !shootingSpotRegulator.isReady())
        {
            return shootingSpot;
        }

        Goal goal = OpponentsGoal();
        float radius = Prm.MinDistanceForSafeGoalKick * 0.75f;
        float bestScore = float.MinValue;
        for (int i = -3; i <= 3; i++)
        {
            Vector3 dir = goal.Facing();
            dir.y = 0;
            Transformation.Vec2DRotateAroundOrigin(ref dir, i * Mathf.PI / 9f);
            Vector3 spot = pitch.PlayingArea().Clamp(goal.Center() + dir.normalized * radius, 0f);
            spot.y = 0;

            float score = -Prm.Spot_DistFromControllingPlayerScore * Vector3.Distance(player.Pos(), spot) / pitch.PlayingArea().Width();
            if (CanShoot(spot, player.properties.MaxShootingForce()) != null)
            {
                score += Prm.Spot_CanScoreFromPositionScore;
            }
            if (score > bestScore)
            {
                bestScore = score;
                shootingSpot = spot;
            }
        }
        hasShootingSpot = true;
        return shootingSpot;
    }
    #endregion

    #region Kicks
    /// <summary>
    /// Up to NumAttemptsToFindValidStrike targets between the opponents' posts; the first that no
    /// opponent can reach, or null.
    /// </summary>
    public Kick CanShoot(Vector3 from, float power)
    {
        Goal goal = OpponentsGoal();
        float margin = Ball().radius;
        for (int i = 0; i < Prm.NumAttemptsToFindValidStrike; i++)
        {
            Vector3 target = goal.Center();
            target.y = 0;
            target.z = UnityEngine.Random.Range(goal.MinPost().z + margin, goal.MaxPost().z - margin);

            Kick kick = new Kick() { from = from, target = target, power = power, highKick = false, dribble = false };
            if (IsKickSafeFromAllOpponents(kick))
            {
                kick.safe = true;
                return kick;
            }
        }
        return null;
    }

    /// <summary>
    /// A shot by the player holding the ball, or null.
    /// </summary>
    public Kick CanShoot()
    {
        if (controllingPlayer == null)
        {
            return null;
        }
        return CanShoot(Ball().position, controllingPlayer.properties.MaxShootingForce());
    }

    public bool IsKickSafeFromAllOpponents(Kick kick)
    {
        if (opponents == null)
        {
            return true;
        }
        foreach (PlayerBase opp in opponents.players)
        {
            if (opp.properties.inGame && !IsKickSafeFromOpponent(kick.from, kick.target, kick.receiver, opp, kick.power))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Whether opp can get to the ball's path before it passes him, or to the target before the
    /// receiver does.
    /// </summary>
    private bool IsKickSafeFromOpponent(Vector3 from, Vector3 target, PlayerBase receiver, PlayerBase opp, float power)
    {
        from.y = 0;
        target.y = 0;
        Vector3 toTarget = target - from;
        if (toTarget.sqrMagnitude < Mathf.Epsilon)
        {
            return true;
        }
        Vector3 toTargetNormalized = toTarget.normalized;
        Vector3 localPosOpp = Transformation.PointToLocalSpace(opp.GroundPos(), toTargetNormalized, V3.Perp(toTargetNormalized), from);

        // Behind the kicker.
        if (localPosOpp.x < 0)
        {
            return true;
        }

        // Further away than the target: only the race to the target counts.
        if ((from - target).sqrMagnitude < (opp.GroundPos() - from).sqrMagnitude)
        {
            if (receiver != null)
            {
                return (target - opp.GroundPos()).sqrMagnitude > (target - receiver.GroundPos()).sqrMagnitude;
            }
            return true;
        }

        // How far the opponent runs while the ball comes level with him.
        float timeForBall = power > 0 ? localPosOpp.x / power : float.MaxValue;
        float reach = opp.MaxSpeed() * timeForBall + Ball().radius + opp.BRadius();
        return Mathf.Abs(localPosOpp.z) >= reach;
    }

    /// <summary>
    /// Asks the ball holder for a pass to target, when that pass is safe.
    /// </summary>
    public void RequestPass(FieldPlayer requester, Vector3 target)
    {
        if (controllingPlayer == null || controllingPlayer == requester)
        {
            return;
        }
        Kick kick = new Kick(controllingPlayer, requester, target, controllingPlayer.properties.MaxPassForce());
        if (kick.distance > controllingPlayer.properties.MaxPassDistance() || !IsKickSafeFromAllOpponents(kick))
        {
            return;
        }
        kick.safe = true;
        Dispatcher.DispatchMsg(MessageDispatcher.SEND_MSG_IMMEDIATELY, requester.ID(), controllingPlayer.ID(), MessageTypes.Msg_PassToMe, kick);
    }

    public Kick ActivePass() { return activePass; }
    public void SetActivePass(Kick kick) { activePass = kick; }

    /// <summary>
    /// The teammate the pass in flight is meant for.
    /// </summary>
    public PlayerBase Receiver()
    {
        return activePass != null ? activePass.receiver : null;
    }
    #endregion

    #region Sequences
    public bool HasActionSequence()
    {
        foreach (PlayerBase player in players)
        {
            if (player.HasActionSequence())
            {
                return true;
            }
        }
        return false;
    }

    public PassMark nextPass
    {
        get { return sequence != null ? sequence.nextPass : null; }
    }

    public void PlayActionSequence(ActionSequence sequence)
    {
        this.sequence = sequence;
        if (sequence != null)
        {
            foreach (PlayerBase player in players)
            {
                player.PlayActionSequence(sequence.GetActionsForPlayer(player));
            }
        }
        if (onPlaySequence != null)
        {
            onPlaySequence(sequence);
        }
    }

    public void ClearActionSequence()
    {
        foreach (PlayerBase player in players)
        {
            player.ClearActionSequence();
        }
        sequence = null;
        if (onClearActionSequence != null)
        {
            onClearActionSequence();
        }
    }
    #endregion

    #region Celebration
    public void Celebrate()
    {
        celebrating = true;
        celebrationEnd = Time.time + CelebrationTime;
        if (onCelebrate != null)
        {
            onCelebrate(this);
        }
    }
    #endregion

    #region Players
    public List<PlayerBase> Players() { return players; }

    public List<PlayerProperties> DeckPlayers() { return deck.players; }

    /// <summary>
    /// The field players in the game.
    /// </summary>
    public List<PlayerBase> FieldPlayers()
    {
        return players.FindAll(p => p.properties.inGame && p.Role() != PlayerRole.GoalKeeper);
    }

    public PlayerBase Keeper()
    {
        PlayerBase keeper = players.Find(p => p.Role() == PlayerRole.GoalKeeper && p.properties.inGame);
        return keeper != null ? keeper : players.Find(p => p.Role() == PlayerRole.GoalKeeper);
    }

    public int CountRole(PlayerRole role)
    {
        return players.Count(p => p.properties.inGame && p.Role() == role);
    }

    /// <summary>
    /// Ids match modulo 1000, so a sequence made for one side loads into the other.
    /// </summary>
    public PlayerBase GetPlayerFromID(int id)
    {
        return players.Find(p => p.ID() % 1000 == id % 1000);
    }

    public PlayerBase GetClosestPlayerToPosition(Vector3 position)
    {
        PlayerBase closest = null;
        float closestSoFar = float.MaxValue;
        foreach (PlayerBase player in players)
        {
            if (!player.properties.inGame)
            {
                continue;
            }
            float dist = (player.Pos() - position).sqrMagnitude;
            if (dist < closestSoFar)
            {
                closestSoFar = dist;
                closest = player;
            }
        }
        return closest;
    }

    /// <summary>
    /// The opponent in the game nearest to player that no teammate marks yet.
    /// </summary>
    public PlayerBase GetBestPlayerToDefend(FieldPlayer player)
    {
        if (opponents == null)
        {
            return null;
        }
        PlayerBase best = null;
        float closestSoFar = float.MaxValue;
        foreach (PlayerBase opp in opponents.FieldPlayers())
        {
            bool marked = players.Any(p => p != player && p.properties.inGame &&
                ((p is FieldPlayer && ((FieldPlayer)p).PlayerToDefend() == opp) || p.IsGuarding(opp)));
            if (marked)
            {
                continue;
            }
            float dist = (opp.Pos() - player.Pos()).sqrMagnitude;
            if (dist < closestSoFar)
            {
                closestSoFar = dist;
                best = opp;
            }
        }
        return best;
    }

    public bool IsOpponentWithinRadius(Vector3 position, float radius)
    {
        if (opponents == null)
        {
            return false;
        }
        return opponents.players.Any(p => p.properties.inGame && Vector3.Distance(p.Pos(), position) < radius);
    }

    /// <summary>
    /// Sends every field player in the game back to his home region.
    /// </summary>
    public void ReturnAllFieldPlayersToHome()
    {
        foreach (PlayerBase player in FieldPlayers())
        {
            Dispatcher.DispatchMsg(MessageDispatcher.SEND_MSG_IMMEDIATELY, -1, player.ID(), MessageTypes.Msg_GoHome);
        }
    }

    /// <summary>
    /// The bench player takes the playing one's regions, formation slots and place; the playing one
    /// leaves the game.
    /// </summary>
    public void Switch(PlayerBase playing, PlayerBase bench)
    {
        bench.properties.attackRegion = playing.properties.attackRegion;
        bench.properties.defenceRegion = playing.properties.defenceRegion;
        bench.properties.kickoffRegion = playing.properties.kickoffRegion;
        foreach (Formation f in new[] { attackFormation, defenceFormation, kickoffFormation })
        {
            if (f != null && f.players != null)
            {
                int i = Array.IndexOf(f.players, playing);
                if (i >= 0)
                {
                    f.players[i] = bench;
                }
            }
        }
        bench.properties.inGame = true;
        bench.SetPos(playing.Pos());
        bench.SetHeading(playing.Heading());
        if (playing.inPossession)
        {
            Ball().SetPossession(bench);
        }

        playing.ClearActionSequence();
        playing.properties.attackRegion = 18;
        playing.properties.defenceRegion = 18;
        playing.properties.kickoffRegion = 18;
        playing.LeaveGame();
    }
    #endregion

    #region Accessors
    public SoccerPitch Pitch() { return pitch; }
    public Ball Ball() { return pitch.Ball(); }
    public TeamColor Color() { return color; }
    public Goal HomeGoal() { return homeGoal; }
    public Goal OpponentsGoal() { return color == TeamColor.Blue ? pitch.RedGoal() : pitch.BlueGoal(); }
    public SoccerTeam Opponents() { return opponents; }
    public void SetOpponents(SoccerTeam opps) { opponents = opps; }

    public ControlType GetControlType()
    {
        return color == TeamColor.Blue ? Prm.blueTeamControl : Prm.redTeamControl;
    }

    public bool IsHuman() { return GetControlType() == ControlType.Human; }

    public bool InControl() { return controllingPlayer != null; }
    public PlayerBase ControllingPlayer() { return controllingPlayer; }
    public void SetControllingPlayer(PlayerBase player) { controllingPlayer = player; }

    public PlayerBase SupportingPlayer() { return supportingPlayer; }
    public void SetSupportingPlayer(PlayerBase player) { supportingPlayer = player; }

    public PlayerBase PlayerClosestToBall() { return playerClosestToBall; }
    public float ClosestDistToBallSq() { return distSqToBallOfClosestPlayer; }

    public PlayerBase LastPlayerToKick() { return lastPlayerToKick; }
    public void SetLastPlayerToKick(PlayerBase player) { lastPlayerToKick = player; }

    /// <summary>
    /// The field player pressing the ball while the team defends.
    /// </summary>
    public PlayerBase Defender() { return defender; }

    public bool InKickoff() { return phase == Phase.Kickoff; }
    public bool IsAttacking() { return phase == Phase.Attacking; }
    public bool IsDefending() { return phase == Phase.Defending; }

    /// <summary>
    /// Whether the position lies in the half of the home goal.
    /// </summary>
    public bool IsOurSide(Vector3 position)
    {
        float centerX = pitch.PlayingArea().Center().x;
        return (position.x - centerX) * (homeGoal.Center().x - centerX) > 0;
    }

    public bool IsDefendingRegion(HexCell region)
    {
        return region != null && IsOurSide(region.center);
    }
    #endregion

    #region Save
    public Dictionary<string, object> ToDict()
    {
        return new Dictionary<string, object> { { "deck", deck.ToDict() } };
    }

    public void LoadDict(Dictionary<string, object> dict)
    {
        deck.LoadDict((Dictionary<string, object>)dict["deck"]);
    }
    #endregion
}
