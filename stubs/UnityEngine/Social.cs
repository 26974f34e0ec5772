// Stand-in for UnityEngine.Social and UnityEngine.SocialPlatforms.ILocalUser: no social platform, sign-in fails.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		void Authenticate (Action<bool> callback);
	}
}

namespace UnityEngine
{
	public static class Social
	{
		sealed class LocalUser : ILocalUser
		{
			public void Authenticate (Action<bool> callback)
			{
				// Calls back false at once, while Unity's default Local platform reports success.
				if (callback != null) callback (false);
			}
		}

		static readonly ILocalUser user = new LocalUser ();

		public static ILocalUser localUser { get { return user; } }
	}
}
