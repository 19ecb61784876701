using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class StartTests
	{
		/// <summary>A returning player: the start runs every loading step, logs in with the device and shows the home page
		/// with the account and currencies the server holds.</summary>
		[Fact]
		public void StartReachesHomeWithThePlayersServerAccount()
		{
			string playFabId = TestEngine.StartReturningPlayer();

			Assert.Equal("mainMenu", EngineHost.ActiveSceneName);
			UIManager ui = ApplicationContext.current.ui;
			Assert.Equal(UIContent.TransitionState.VISIBLE, ui.GetContentByName("HomeContent").transitionState);
			Assert.Equal(UIContent.TargetState.VISIBLE, ui.GetContentByName("TopMenuContent").currentTargetState);
			Assert.Equal(UIContent.TargetState.VISIBLE, ui.GetContentByName("BottomMenuContent").currentTargetState);
			ServerPlayFab server = ApplicationContext.current.serverPlayFab;
			Assert.False(server.isTutorial);
			Assert.Equal(playFabId, server.getUserPlayFabId());
			Assert.Equal(1500, server.playerData.userCurrency.SoftCurrency);
			Assert.Equal(20, server.playerData.userCurrency.PremiumCurrency);
			Assert.Equal(300, server.playerData.userCurrency.PilotPointCurrency);
			Assert.Equal(1, server.playerData.level);
		}
	}
}
