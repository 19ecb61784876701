/*
 * Callback that receives a multiplayer invitation plus a flag saying whether to auto-accept it.
 */
namespace GooglePlayGames.BasicApi
{
	using GooglePlayGames.BasicApi.Multiplayer;

	public delegate void InvitationReceivedDelegate(Invitation invitation, bool shouldAutoAccept);
}
