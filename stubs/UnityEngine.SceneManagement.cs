// Stand-in for Unity's scene management: the host fills the build list with each scene's name and
// the code that builds its objects.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public int buildIndex;
		public string name;
	}

	public static class SceneManager
	{
		public static List<(string name, Action build)> buildList = new ();
		internal static List<GameObject> objects = new ();
		static Scene active;
		static int next = -1;
		static AsyncOperation preload;

		public static Scene GetActiveScene () => active;

		// The switch comes at the next frame step.
		public static void LoadScene (int sceneBuildIndex) => next = sceneBuildIndex;

		public static void LoadScene (string sceneName) => next = buildList.FindIndex (s => s.name == sceneName);

		public static AsyncOperation LoadSceneAsync (int sceneBuildIndex) => preload = new AsyncOperation { buildIndex = sceneBuildIndex };

		// Drops the old scene's objects and routines, builds the new one, then wakes its active objects.
		internal static void SwitchIfDue ()
		{
			if (next < 0 && preload != null && preload.allowSceneActivation) {
				next = preload.buildIndex;
			}
			if (next < 0) {
				return;
			}
			active = new Scene { buildIndex = next, name = buildList [next].name };
			next = -1;
			preload = null;
			objects.Clear ();
			PlayerLoop.routines.Clear ();
			PlayerLoop.loading = true;
			buildList [active.buildIndex].build ();
			PlayerLoop.loading = false;
			foreach (GameObject gameObject in objects.ToArray ()) {
				PlayerLoop.Awaken (gameObject);
			}
		}
	}
}
