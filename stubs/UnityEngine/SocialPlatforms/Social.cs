// Stand-in for Unity's UnityEngine.Social and UnityEngine.SocialPlatforms user interfaces (engine
// module): a stand-in with no sign-in service. The local user is never authenticated, has no
// image, and Authenticate answers false on a later frame.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
		Texture2D image { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	internal sealed class StandInLocalUser : ILocalUser
	{
		public string userName { get { return string.Empty; } }
		public string id { get { return string.Empty; } }
		public Texture2D image { get { return null; } }
		public bool authenticated { get { return false; } }

		public void Authenticate(Action<bool> callback)
		{
			if (callback != null)
				StandInFrameHook.Later(() => callback(false));
		}
	}
}

namespace UnityEngine
{
	public static class Social
	{
		private static readonly SocialPlatforms.ILocalUser s_LocalUser = new SocialPlatforms.StandInLocalUser();

		public static SocialPlatforms.ILocalUser localUser
		{
			get { return s_LocalUser; }
		}
	}
}
