/*
 * The messages players send each other through the MessageDispatcher. Msg_None marks a telegram
 * that carries no message.
 */
public enum MessageTypes
{
	Msg_ReceiveBall,
	Msg_PassToMe,
	Msg_SupportAttacker,
	Msg_GoHome,
	Msg_Wait,
	Msg_AttemptShot,
	Msg_None
}
