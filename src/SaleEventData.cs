/*
 * Holds sale prices per character, imported from a campaign list. FindById does a linear search
 * and returns null before any import.
 */
using UnityEngine;
using System.Collections.Generic;

public class SaleEventData {
    Detail[] details;

    #region Find
    public Detail FindById(TypeCharacter id) {
        if (details != null) {
            foreach (Detail detail in details)
                if (detail.id == id)
                    return detail;
        }
        return null;
	}
	#endregion

	#region Import
	public void Import(NetworkHelper.GetCampaignCatList source) {
        List<Detail> _details = new List<Detail>();
        foreach (var iter in source.CampaignCatList) {
            Detail detail = new Detail();
            // CatId is cast to int and then to the enum, so the numbers must match TypeCharacter's
            // values.
            detail.id = (TypeCharacter)((int)iter.CatId);
            detail.price = (int)iter.UnlockPrice;
            _details.Add(detail);
        }
        // Each import replaces the whole previous set.
        details = _details.ToArray();
	}
	#endregion

    #region Nested
    public class Detail {
        public TypeCharacter id;
        public int price;
	}
	#endregion
}
