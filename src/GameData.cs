/// <summary>
/// Holds game-wide settings in a lazily created singleton. The fields in the json region receive
/// defaults from the constructor. That constructor has no access modifier, so it is private and
/// only Instance can create the object. Instance is created on first access with a null check and
/// no locking. eventData and saleEventData start as empty objects, so lookups on them return null
/// or empty results until data is loaded, instead of failing on a null field. AreaType and
/// ShareType are enums kept alongside these settings. ShareType's values start at 1.
/// </summary>
public class GameData {
	#region json
	public string playId;
	public NetworkHelper.PutLoginBonus.LoginTableList[] loginBonusList;
	public int actionPointRecoveryRequireSeconds; // 付属行動力10の回復までの時間
	public int pageOutputFriendMax; // 表せるフレンドの最大数
	public int rankingMax; // 表せるランキングの最大数
	public int specialStageBorder; // スペシャルステージ解放境界点
	public string title;
	public string titleSub;
	public string titleCommon;
	public string pictureURL;
	public string linkStoreURL;
	public string linkAppPassBowl;
	public string linkAppPassCrisis;
	public string linkCommon;
	public string LINEURL;
	public string TwitterURL;
	public int RecordPageMaxNum;
	public string informationFileName;
	public int ActionPointMax;
	public int messageWaitTime;
	public int achievementCoin;
	public string mailAdress;
	public bool startFiveAd;
	public EventData eventData;
	public string linkEventPage;
	public SaleEventData saleEventData;
	#endregion


	#region PanelTransition
	public enum AreaType {
		normal,
		special,
		events
	}
	#endregion

	#region SingletonPattern    
	/// <summary>
	/// データクラス
	/// </summary>
	/// <remarks>
	/// ActionPointMax=99
	/// rankingMax=10
	/// pageOutputFriendMax=10
	/// specialStageBorder=10000
	/// actionPointRecoveryRequireSeconds=1200
	/// RecordPageMaxNum=20
	/// messageWaitTime=1
	/// achievementCoin=50000
	/// title="みっちりねこぼうりんぐ"
	/// titleSub="ぼうりんぐ"
	/// titleCommon="みっちりねこ"
	/// pictureURL="notice/img/mitanexbowl.png"
	/// mailAdress="support-bowling@app.example"
	/// informationFileName="get_page_notice_list.php"
	/// linkAppPassBowl="mma://app?id=com.example.app.bowl"
	/// linkAppPassCrisis="mma://app?id=com.example.app.crisis"
	/// linkCommon="http://www.brand.example"
	/// LINEURL="http://line.me/R/msg/text/?"
	/// TwitterURL="http://twitter.com/intent/tweet?text="
	/// startFiveAd=false
	/// eventData=new EventData()
	/// linkEventPage=null
	/// saleEventData = new SaleEventData()
	/// </remarks>
	GameData() {
		ActionPointMax = 99;
		rankingMax = 10;
		pageOutputFriendMax = 10;
		specialStageBorder = 10000;
		actionPointRecoveryRequireSeconds = 1200;
		RecordPageMaxNum = 20;
		messageWaitTime = 1;    //messageを更新するまでのwait時間
		achievementCoin = 50000;
        //projectの名前
        title = "みっちりねこぼうりんぐ";
		titleSub = "ぼうりんぐ";
		titleCommon = "みっちりねこ";
        //projectのサムネイル画像
        pictureURL = "notice/img/mitanexbowl.png";
        //お問い合わせを送る宛先メールアドレス
        mailAdress = "support-bowling@app.example";        
        informationFileName = "get_page_notice_list.php";
        //projectのパス
        linkAppPassBowl = "mma://app?id=com.example.app.bowl";
		linkAppPassCrisis = "mma://app?id=com.example.app.crisis";
		linkCommon = "http://www.brand.example";      //公式HPパス
		//Lineのパス
		LINEURL = "http://line.me/R/msg/text/?";
		//TwitterのパスURL
		TwitterURL = "http://twitter.com/intent/tweet?text=";
		startFiveAd = false;
		eventData = new EventData();
		linkEventPage = null;
		saleEventData = new SaleEventData();
	}

	private static GameData sharedInstance = null;

	public static GameData Instance {
		get {
			if (sharedInstance == null) {
				sharedInstance = new GameData();
			}
			return sharedInstance;
		}
	}
	#endregion

	#region ShareType
	/// <summary>
	/// シェアする時に文章
	/// </summary>
	public enum ShareType {
		result = 1,//リザルト画面からの発信
		actionpoint = 2,//アクションポイント０の時からの発信
		catpurchase = 3,//ねこタブの時からの発信
		invitecodeinput = 4,//招待コードの時からの発信
	}
	#endregion
}
