/*
 * Who drives a team: a person, the AI, or nobody (the team is left out of the pitch).
 */
public enum ControlType
{
	Human,
	AI,
	Furniture
}
