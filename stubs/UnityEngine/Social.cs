// Stand-in for the Unity engine's sign-in service (UnityEngine.Social, UnityEngine.SocialPlatforms); not the real engine.
namespace UnityEngine
{
	using UnityEngine.SocialPlatforms;

	/// <summary>
	/// No sign-in service here: the local user is never authenticated and the Show*UI calls open nothing.
	/// </summary>
	public static class Social
	{
		private static readonly ILocalUser User = new LocalUser();

		public static ILocalUser localUser { get { return User; } }

		public static void ShowAchievementsUI()
		{
			Debug.Log("Social.ShowAchievementsUI: no sign-in service");
		}

		public static void ShowLeaderboardUI()
		{
			Debug.Log("Social.ShowLeaderboardUI: no sign-in service");
		}

		private class LocalUser : ILocalUser
		{
			public bool authenticated { get { return false; } }
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
	}

	public interface IAchievement
	{
		string id { get; }
	}

	public interface IScore
	{
		string leaderboardID { get; }
	}
}
