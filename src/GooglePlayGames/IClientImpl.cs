/*
 * Internal contract for client operations: loading player stats through a callback from a native
 * api client pointer, setting popup gravity, and creating platform configurations and token
 * clients.
 */
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;
using GooglePlayGames.BasicApi.SavedGame;
using GooglePlayGames.Native.PInvoke;
using System;
using UnityEngine;

namespace GooglePlayGames
{
	internal interface IClientImpl
	{
		void GetPlayerStats(IntPtr apiClientPtr,
			Action<CommonStatusCodes, PlayerStats> callback);

		void SetGravityForPopups(IntPtr apiClient, Gravity gravity);

		PlatformConfiguration CreatePlatformConfiguration(
			PlayGamesClientConfiguration clientConfig);
		TokenClient CreateTokenClient(bool reset);
	}
}
