/*
 * Builds the character list: Initialize adds one prefab row per master-data character under the
 * table, wires its click to manager.ClickCharacter, records its controller and then lays the table
 * out again.
 */
using UnityEngine;
using System.Collections.Generic;

public class StageSettingController : MonoBehaviour {

	public UITable table;
	public UIScrollView scrollView;
	public GameObject characterContentPrefab;
	public StageSettingManager manager;

    /// 怪獣スタッツのリスト
    public List<StageCharacterController> stateCharacterList { get; private set; }

    // Use this for initialization
    void Start () {
        stateCharacterList = new List<StageCharacterController>();
    }
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Must run after Start, which creates stateCharacterList; each call adds another full set of
	/// rows.
	/// </summary>
	public void Initialize()
	{
		//怪獣プレハブ（怪獣ボールのビジュアル　と　所持数）を必要数だけ追加
		for (int i = 0; i < MasterData.character.details.Length; i++) {
			var content = NGUITools.AddChild(table.gameObject, characterContentPrefab);
			var catid = MasterData.character.details[i].id;
			content.name = "cat_" + catid.ToIndex().ToString();
			
			//怪獣ボールのビジュアル　と　所持数の下？のスクリプト
			var catstat_script = content.GetComponent<StageCharacterController>();
			catstat_script.onClick = manager.ClickCharacter;
			catstat_script.Initialize(catid, scrollView);
			stateCharacterList.Add(catstat_script);
		}
		//初期化のとき整理し直す
		table.Reposition();
		scrollView.ResetPosition();		
	}
}
