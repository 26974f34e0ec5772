/*
 * Keeps three numbered character slots in static state, each with a chosen id and a selected flag.
 * Initialize must run before any other member, since they all read characterList.
 */
using System.Collections.Generic;
using UnityEngine;

public static class SelectCharacterData {
	
	public class Target
	{
		//番号
		public int index;
		//選んだキャラタイプ
		public TypeCharacter characterId;
		//選ばれているかどうか
		public bool selected;
		
		public Target(int index)
		{
			this.index = index;
			this.characterId = TypeCharacter.Undefined;
			this.selected = false;
		}
	}
	
	private static List<Target> characterList;
	
	static SelectCharacterData()
	{
	}

	public static void Initialize()
	{
		// Each call discards earlier choices; slots are added in order, so list position equals
		// index, which Get relies on.
		characterList = new List<Target>();
		
		for (int i = 0; i<3; i++) {
			characterList.Add(new Target(i));
		}
	}
	
	public static Target FindByTypeCharacter(TypeCharacter type)
	{
		return characterList.Find(delegate (Target data) {
			return data.characterId == type && data.selected == true;
		});		
	}
	
	public static TypeCharacter[] GetArray()
	{
		// Only selected slots are returned, in slot order, so the array holds zero to three ids.
		var list = characterList.FindAll(delegate (Target data) { return data.selected == true; });
		
		int cnt = list.Count;

		var characters = new TypeCharacter[cnt];
		
		for (var i = 0; i < cnt; i++) {
			characters[i] = list[i].characterId;
		}
		
		return characters;
	}
	
	public static void Set(int index, TypeCharacter characterId) {
		// An index outside 0 to 2 leaves indexTarget null, and the next assignment throws.
		Target indexTarget = characterList.Find(delegate (Target data) {
			return data.index == index;
		});
		
		// TypeCharacter.Undefinedなら選ばれていない
		if (characterId == 0) {
			indexTarget.characterId = characterId;
			indexTarget.selected = false;
			return;
		}
		
		// Choosing a character selected in another slot moves it: with slot 0 holding Mike, Set(2,
		// Mike) unselects slot 0 but keeps its characterId, so Get(0) still returns Mike while
		// GetArray returns only slot 2's.
		Target selectedTarget = characterList.Find(delegate (Target data) {
			return characterId == data.characterId && data.selected == true;
		});
		
		if (selectedTarget != null) {
			selectedTarget.selected = false;
		}
		indexTarget.characterId = characterId;
		indexTarget.selected = true;
	}
	
	public static TypeCharacter Get(int index) {
		return characterList[index].characterId;
	}
	
	public static void Dump()
	{
		string buf = "";
		
		foreach (var target in characterList) {
			buf = buf + " index=" + target.index 
						+ " Id=" + target.characterId
						+ " selected=" + target.selected
						+ "\n";
		}
		
		Debug.Log(buf);
	}
}
