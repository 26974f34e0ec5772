/*
 * Holds one shared, lazily created list of distinct card ids and saves or restores it as
 * comma-separated text.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UserCard
{
	private static UserCard instance;

	private List<int> cards;

	private UserCard()
	{
		cards = new List<int>();
	}

	public static UserCard Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new UserCard();
			}
			return instance;
		}
	}

	public void Add(int cardId)
	{
		if (!cards.Contains(cardId))
		{
			cards.Add(cardId);
		}
	}

	public void Remove(int cardId)
	{
		if (cards.Contains(cardId))
		{
			cards.Remove(cardId);
		}
	}

	public bool IsNew(int cardId)
	{
		return cards.Contains(cardId);
	}

	public string Export()
	{
		var code = string.Empty;
		foreach (var id in cards)
		{
			// Each id is followed by a comma, so ids 3 and 7 export as "3,7,".
			code += id + ",";
		}
		return code;
	}

	public void Import(string code)
	{
		var list = code.Split(',');
		foreach(var s in list)
		{
			// Skips the empty piece after the trailing comma. Ids already held are kept, and
			// int.Parse throws on a non-numeric piece.
			if (string.IsNullOrEmpty(s)) continue;
			var id = int.Parse(s);
			Add(id);
		}
	}
}
