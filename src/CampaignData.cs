/*
 * A singleton that holds campaign entries. Import replaces the list with one Campaigndetail per
 * entry in a network response, and GetCampaigndetail finds an entry by id, returning null when no
 * entry matches.
 */
using UnityEngine;
using System.Collections.Generic;

public class CampaignData : SingletonMonoBehaviour<CampaignData>
{
	public List<Campaigndetail> details;
	
	public CampaignData()
	{
		this.details = new List<Campaigndetail>();
	}
	
	public void Import(NetworkHelper.GetCampaignList response)
	{
		// Clearing first means that importing again replaces the entries instead of adding copies.
		this.details.Clear();
		foreach (var list in response.CampaignList)
		{
			this.details.Add(new Campaigndetail(list));
		}
	}
	
	public Campaigndetail GetCampaigndetail(int id)
	{
		return details.Find(detail => (detail.id == id));
	}
	
	public class Campaigndetail
	{
		public int		id;
		public string	name;
		public int		type;
		public string	from;
		public string	to;
		public int		qunantity;
		
		public Campaigndetail(NetworkHelper.GetCampaignList.CampaignListList list)
		{
			this.id = (int)list.CampaignId;
			this.name = list.CampaignName;
			this.type = list.ItemType;
			this.from = list.LimitFrom;
			this.to = list.LimitTo;
			this.qunantity = list.ItemQunantity;
		}
	}
} 
