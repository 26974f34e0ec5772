/*
 * Test entry for the tutorial. It sets master data, loads TutorialData1 to TutorialData5 from
 * Resources into TutorialDialog, places level 1 and loads the BowlingCity scene.
 */
using UnityEngine;


public class TestTutorial : MonoBehaviour
{
	public LevelData levelData;
	public BowlingStages stages;
	public MasterCharacter masterCharacter;
	public MasterScore score;
	void Start()
	{
		MasterData.character = masterCharacter;
		MasterData.stages = stages;
		MasterData.score = score;

		SingletonMonoBehaviour<TutorialDialog>.Instance.data = new TutorialData[5];
		for(int i=0;i<5;i++)
		{
			SingletonMonoBehaviour<TutorialDialog>.Instance.data[i] = Resources.Load<TutorialData>("Tutorial/TutorialData" + (i+1).ToString()) as TutorialData;
		}
		// Keeps the dialog and its loaded data alive after LoadLevel replaces the scene.
		DontDestroyOnLoad(SingletonMonoBehaviour<TutorialDialog>.Instance.gameObject);

		LevelDetailObject.Place ( 1 , this.levelData , new []{1000,2000,5000} , new bool[2] , 0 , ExtraMission.State.Locked , false, false);
		Application.LoadLevel ( "BowlingCity" );
	}
}
