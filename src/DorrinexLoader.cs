/*
 * Loads the scene named by scene.ToString(); the static LoadScene goes through the shared
 * instance.
 */
using UnityEngine.SceneManagement;

public class DorrinexLoader : MonoSingleton<DorrinexLoader>
{
	public static void LoadScene(Scene scene)
	{
		instance.LoadSceneA(scene);
	}

	public void LoadSceneA(Scene scene)
	{
		SceneManager.LoadScene(scene.ToString());
	}
}
