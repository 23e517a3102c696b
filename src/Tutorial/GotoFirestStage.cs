/*
 * Starts the tutorial at once. Start switches to offline tutorial mode and reads a JSON stage file
 * from Resources. It indexes every game by its game_id and launches the game with id "1" through
 * StartWorld. StartWorld stores the world data, selects stage 0, resets the game manager and loads
 * the Level scene.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Jallerio.Remake.StageSelect;

public class GotoFirestStage : MonoBehaviour 
{
	public int stageNum = 1;

	public IList stageData;
	Dictionary<string, object> gameData;

	void Start () 
	{
		SingletonMonoBehaviour<GameMaster>.Instance.isOfflineMode = true;

		Jallerio.Remake.StageSelect.SearchManagement.fromTitle = true;
		GameMaster.SetGameMode (GameMode.Tutorial);

		gameData = OfficialStages();
	}

	void Update () 
	{
	
	}

	public Dictionary<string, object> OfficialStages()
	{
		Dictionary<string, object> tutorialData = new Dictionary<string, object>();
		TextAsset textAsset = Resources.Load<TextAsset>("Nobo/TutorialStage");

		stageData = (IList)Json.Deserialize(textAsset.text);

		foreach (Dictionary<string, object> worldData in stageData)
		{
			foreach (IDictionary game in (IList)worldData["games"])
			{
				string key = (string)game["game_id"];
				// Add throws if two games share a game_id, and the lookup of "1" below throws if
				// no game has that id.
				tutorialData.Add(key, game);
			}
		}

		StartWorld((IList)stageData, (IDictionary)tutorialData["1"]);

		return tutorialData;
	}

	public void StartWorld(IList worldData, IDictionary game)
	{
		SingletonMonoBehaviour<GameMaster>.Instance.GameDetail = worldData;

		WorldDetailPanel.SetWorldInfomations(game);

		WorldManager.SelectStageData(0);

		GameManager.Reset();
		LoadScene("Level");
	}

	/// <summary>
	/// シーンの切り替え開始処理
	/// </summary>
	/// <param name="scene">シーン名</param>
	public void LoadScene(string scene, float time = 0.3f)
	{
		// The active scene's name is stored before loading, so the next scene can see where it
		// came from.
		SingletonMonoBehaviour<GameMaster>.Instance.fromSceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

		SoundManager.StopLoopSE ();

		UnityEngine.SceneManagement.SceneManager.LoadScene (scene);
	}
}
