/*
 * Respawn shows only the field whose index equals source.state and re-enables every field's
 * BoxCollider. Contact disables all of them until the next Respawn.
 */
using UnityEngine;

public class LevelBrickTerritory : LevelBrick
{
	public GameObject[] fields;

	public override void Respawn()
	{
		for (int i = 0; i < fields.Length; i++)
		{
			fields[i].SetActive(i == source.state);
			fields[i].GetComponent<BoxCollider>().enabled = true;
		}
	}

	public override void Contact()
	{
		for (int i = 0; i < fields.Length; i++)
		{
			fields[i].GetComponent<BoxCollider>().enabled = false;
		}
	}
}
