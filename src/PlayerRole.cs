/*
 * The part a player takes in a team. None marks an empty slot of a formation.
 */
public enum PlayerRole
{
	None,
	GoalKeeper,
	Defender,
	Midfielder,
	Attacker
}
