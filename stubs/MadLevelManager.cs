// Stand-in for the Mad Level Manager store asset (level list; no registry serves it): the level that
// the level-select screen chose, and completion kept in PlayerPrefs so that it lasts.
using UnityEngine;

namespace MadLevelManager
{
	public static class MadLevel
	{
		// Set by the level-select screen, here the host.
		public static string currentLevelName;
	}

	public static class MadLevelProfile
	{
		public static void SetCompleted (string levelName, bool completed) => PlayerPrefs.SetInt ("completed " + levelName, completed ? 1 : 0);

		public static bool IsCompleted (string levelName) => PlayerPrefs.GetInt ("completed " + levelName) == 1;
	}
}
