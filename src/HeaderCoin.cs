using UnityEngine;

public class HeaderCoin : SingletonMonoBehaviour<HeaderCoin> 
{
    public UILabel coin;

	// Use this for initialization
	void Start () 
    {
    }

	// Update is called once per frame
	void Update ()
    {
	}

    /// <summary>
    /// 所持コインの設定.
    /// </summary>
    public void UpdateCoin()
    {
        // The label shows displayMoney, but the achievement check uses money.
        coin.text = UserData.Instance.displayMoney.ToString();

        // Fires every time the coin label is refreshed while the threshold is met, not only once.
        if (UserData.Instance.money >= GameData.Instance.achievementCoin)
            SingletonMonoBehaviour<GooglePlayController>.Instance.GooglePlayCompleteAchievement("ACHIEVEMENT_ID_PLACEHOLDER", null);
    }
}
