/*
 * Holds one shared ranking list, created on first access to Instance, and keeps it in step with
 * the server and with local play. Load asks StageRankingController for a stage's ranking only when
 * logged in, setting isLoading until OnSuccess clears it. Import replaces the list from a
 * GetStageRanking reply. DoUpdate merges a local score, re-sorts, reassigns ranks and trims one
 * entry when the list exceeds GameData's rankingMax, while DoPresent flags an entry after a
 * present is sent.
 */
using System.Collections.Generic;

public class RankingData {

	//ランキングデータ初期化
	public List<RankingDataDetail> rankingList{ get; private set;  } 

	//情報更新中
	public bool isLoading{ get; private set; }

	// ゲッター
	private static RankingData sharedInstance = null;
	public static RankingData Instance
	{
		get
		{
			if (sharedInstance == null)
			{
				sharedInstance = new RankingData();
			}
			return sharedInstance;
		}
	}

	//コンストラクタ
	private RankingData(){
		rankingList = new List<RankingDataDetail>();
	}
	
	//自分のいるステージランキングを取得
	public void Load(int stagelevel){

		// When not logged in, isLoading keeps its previous value and no request is made.
		if(!FB.IsLoggedIn){
			return;
		}

		isLoading = true;
		SingletonMonoBehaviour<StageRankingController>.Instance.RequestStageRanking(
			stagelevel, 
			OnSuccess
		);
	}
	//ランキングインフォメーションをゲット
	public RankingDataDetail GetRankingDataDetail(int rank){
		return rankingList.Find(
			delegate (RankingDataDetail detail) {
				return (detail.rank == rank);
			}
		);
	}

	//ランキング情報からプレゼント済みにする
	public void DoPresent(string facebookid){
		RankingDataDetail detail = Find(facebookid);
		detail.present = true;
	}

	//ランキング情報ハンドル
	public void DoUpdate(string facebookid, int score){
		
		RankingDataDetail data = Find(facebookid);

		if (data != null) {
			// An existing entry keeps the higher of its old and new score, so a worse run never
			// lowers it.
			data.score = (data.score < score) ? score : data.score;
		}else{
			data = new RankingDataDetail();
			data.facebookId = facebookid;
			data.facebookName = "あなた";
			data.avatar = UserData.Instance.facebookMyPicture;
			data.rank = 0;
			data.score = score;
			data.present = false;
			rankingList.Add(data);
		}

		// Sorts by descending score.
		rankingList.Sort((RankingDataDetail a, RankingDataDetail b) => b.score - a.score);

		int r = 1;
		int c = 0;

		int previous = 0;

		// Gives tied scores a shared rank and skips ranks after them: scores 100, 100, 90 get
		// ranks 1, 1, 3, since the tie raises c and the next lower score takes r + c before r
		// catches up.
		foreach(RankingDataDetail detail in rankingList){
			if (detail.score > previous) {
				detail.rank = r;
				previous = detail.score;
			} else if (detail.score == previous){
				detail.rank = r;
				previous = detail.score;
				c++;
			} else {
				r++;
				detail.rank = r + c;
				r += c;
				c = 0;
				previous = detail.score;
			}

        }

        int lasty = r;

        //上限を超えた分は削除
        if (rankingList.Count > GameData.Instance.rankingMax) {
            // At most one entry is removed per call: the first found whose rank equals r, the rank
            // of the lowest score group.
            rankingList.Remove(GetRankingDataDetail(lasty));
        }
	}

	public void Import(NetworkHelper.GetStageRanking response){

		UserData.Instance.pesterCount = response.PesterCount;

		rankingList.Clear();

		foreach(NetworkHelper.GetStageRanking.RankingList raking in response.Ranking){
			RankingDataDetail detail = new RankingDataDetail();
			detail.facebookId = raking.FacebookId;
			detail.facebookName = raking.FacebookName;
			detail.avatar = raking.FacebookPicture;
			detail.rank = raking.Rank;
			detail.score = (int)raking.Score;
			detail.present = false;

			// An entry is marked present when its id appears in PesterUserList.
			foreach(NetworkHelper.GetStageRanking.PesterUserListList present in response.PesterUserList){
				if(present.PesterUserId == raking.FacebookId){
					detail.present = true;
					break;
				}
			}

			rankingList.Add(detail);
		}

	}

	// コールバック

	void OnSuccess(){
		isLoading = false;
	}


	//ランキングから、ハンドラを検索
	RankingDataDetail Find(string facebookid){
		return rankingList.Find(
			delegate (RankingDataDetail detail) {
				return (detail.facebookId == facebookid);
			}
		);
	}


	//--------------------------------
	// クラス宣言
	//--------------------------------

	public class RankingDataDetail{
		public int score;
        public string facebookId;
        public string facebookName;
		public string avatar;
		public int rank;
		public bool present;
	}

}
