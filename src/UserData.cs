/*
 * Holds the player's server-side state in one lazily created shared instance and turns a
 * GetUserData response into it. Import copies currencies and stamina, then passes the stage, cat
 * and barricade lists to nested containers. Each container clears and rebuilds its list and looks
 * entries up by linear search on id, returning null or 0 when nothing matches. Import then derives
 * the unlocked area numbers from the stage container's maxima and the MasterData area tables.
 * Stage ids at or below GameData's specialStageBorder count as normal and higher ids count as
 * special, both when importing and when totalling stars.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public class UserData
{
    public FriendData               friendData;                   

    public ulong userId;     // Serverが持つ一意なユーザーID

    public string platformId;   // ゲームセンター上で一意となるユーザーID

    public string uuId;         // WebAPI使用時に使用するユーザー毎に一意となるID

    public string facebookNickname;     // グローバルに公開される名前

    public string facebookMyPicture;    // 画像パス

    public string apiKey;

    public UserOption               userOption;

    public UserStaminaData           userActionPoint;                  // ユーザーのActionPoint(なんかのゲームでよく見るスタミナと似ている)

    /// <summary>
    /// Upper bound that UserStaminaData reads through Instance in IsMax, Recalculate and
    /// RecoveryRemainTotalSeconds; Import sets it from EnergyMax.
    /// </summary>
    public int                      actionPointMax;

    public int                      gem;                              //ゴールデンツナ

    public int                      money;                            //キャッツカリカリ

    public Stage                stage;

    /// <summary>
    /// One-based index into MasterData.area.stages, computed by Import; stays 0 when the last
    /// unlocked normal stage lies beyond every area's endLevel.
    /// </summary>
    public int                  unlockedArea;

    /// <summary>
    /// Highest normal stage id with Unlock set, copied from Stage.unlockNormalLastStage.
    /// </summary>
    public int                  unlockedLevel;

    public int                  currentArea;

    /// <summary>
    /// 解放アリアの最終ステージ
    /// </summary>
    public int                  confirmedUnlockStageLevel;

    /// <summary>
    /// ワールドマップにエフェクトを表示するか(解放したレベルが存在するか)フラグ
    /// </summary>
    public bool                 lastNomarlStageEffectFlag;

    public int                  unlockedSpecialArea;        // 特殊ステージが解放された際に最初に解放されるアリア

    public int                  unlockedSpecialLevel;       // 最終解放された特殊ステージ番号

    public int                  currentSpecialArea;         // 今いる特殊アリア

    public bool[]               specialStageEffectFlag;     // 特殊面のエフェクト再生済フラグ

    public string               inviteCode;                 // 招待コード

    public bool                 inviteCodeInputStatus;      // 招待コードを入力したかのステータス

    public int                  pesterCount;

    public string               inquiryCode;                // 問い合わせコード

    /// <summary>
    /// One card id and the number of copies held; CardList.Add raises amount when the same id is
    /// added again.
    /// </summary>
    public class Card
    {
        public int      id;
        public int      amount;

        public Card(int id, int amount)
        {
            this.id     = id;
            this.amount = amount;
        }
    }

    /// <summary>
    /// Holds at most one Card per id, because Add is the only way in and it reuses an existing
    /// entry.
    /// </summary>
    public class CardList
    {
        List<Card> list;
        
        public CardList()
        {
            list = new List<Card>();
        }
        public int      Count       { get { return list.Count;}}

        /// <summary>
        /// The argument is a list position, not a card id; a position at or past Count gives null
        /// instead of throwing.
        /// </summary>
        public Card     this[int i] { get { return i < list.Count ? list[i] : null;}}

        /// <summary>
        /// Lets callers use foreach over the cards without reaching the private list.
        /// </summary>
        public IEnumerator<Card> GetEnumerator()
        {
            foreach (Card card in list)
                yield return card;
        }

        /// <summary>
        /// Example: calling Add(7) twice on an empty list leaves one Card with id 7 and amount 2.
        /// </summary>
        public void Add(int cardId)
        {
            foreach (Card card in list)
            {
                if (card.id == cardId)
                {
                    card.amount++;
                    return;
                }
            }
            list.Add(new Card(cardId, 1));
        }

        public void Clear()
        {
            list.Clear();
        }

        /// <summary>
        /// True only when the id is present and its amount is above zero.
        /// </summary>
        public bool IsExist(int cardId)
        {
            foreach (Card card in list)
            {
                if (card.id == cardId)
                    return card.amount > 0;
            }
            return false;
        }
    }

    /// <summary>
    /// Converts one server stage record; any nonzero value in the 0/1 integer fields becomes true.
    /// </summary>
    public class StageDetail
    {
        public int      id;
        public int      stars;
        public int      hiscore;
        public int      pins;
        public bool     unlock;
        public bool     extraCleard;
        public bool     getReward;

        public StageDetail(NetworkHelper.GetUserData.StageListList list)
        {
            this.id         = (int)list.StageId;
            this.hiscore    = (int)list.Score;
            this.stars      = list.Achievement;
            this.unlock     = list.Unlock == 0 ? false : true;
            this.extraCleard = list.ExtraMissionClear == 0 ? false : true;
            this.pins       = (int)list.PinCount;
            this.getReward  = list.ClearReward == 0 ? false : true;
        }
    }

    /// <summary>
    /// Stage records from the last Import, plus the highest unlocked normal and special stage ids
    /// found while reading them.
    /// </summary>
    public class Stage
    {
        List<StageDetail> details;

        public Stage()
        {
            details                   = new List<StageDetail>();
            unlockNormalLastStage   = 0;
            unlockSpecialLastStage  = 0;
        }

        public int  unlockNormalLastStage  { get; private set; }       // 最終解放された通常ステージ番号

        public int  unlockSpecialLastStage { get; private set; }       // 最終解放された特殊ステージ番号

        /// <summary>
        /// The argument is a stage id, not a position; an unknown id gives null, so callers must
        /// check before reading fields.
        /// </summary>
        public StageDetail this[int i] { get { return Find(i); } }

        private StageDetail Find(int id)
        {
            foreach (StageDetail detail in details)
            {
                if (detail.id == id)
                    return detail;
            }
            return null;
        }

        /// <summary>
        /// Sums stars for normal stages only, that is ids at or below
        /// GameData.Instance.specialStageBorder, which is read again on each call.
        /// </summary>
        public int totalStars
        {
            get
            {
                int total = 0;
                foreach (StageDetail detail in details)
                {
                    if (detail.id <= GameData.Instance.specialStageBorder)
                        total += detail.stars;
                }
                return total;
            }
        }

        /// <summary>
        /// Counterpart of totalStars that covers only ids above the border.
        /// </summary>
        public int specialTotalStars
        {
            get
            {
                int total = 0;
                foreach (StageDetail detail in details)
                {
                    if (detail.id > GameData.Instance.specialStageBorder)
                        total += detail.stars;
                }
                return total;
            }
        }

        /// <summary>
        /// Counts special stages with at least one star as cleared.
        /// </summary>
        public int specialClearCount
        {
            get
            {
                int count = 0;
                foreach (StageDetail detail in details)
                {
                    if (detail.id > GameData.Instance.specialStageBorder && detail.stars > 0)
                        count++;
                }
                return count;
            }
        }

        /// <summary>
        /// Counts every stage, normal or special, whose extra mission flag is set.
        /// </summary>
        public int extraClearCount
        {
            get
            {
                int count = 0;
                foreach (StageDetail detail in details)
                {
                    if (detail.extraCleard)
                        count++;
                }
                return count;
            }
        }

        // サーバーから取得した記録を保存(サーバーからの取得日時とずらしなし)
        public void Import(NetworkHelper.GetUserData.StageListList[] list)
        {
            // Replaces rather than merges: earlier records and maxima are dropped, so each
            // response fully defines the state.
            details.Clear();

            unlockNormalLastStage = 0;
            unlockSpecialLastStage = 0;

            foreach (NetworkHelper.GetUserData.StageListList l in list)
            {
                details.Add(new StageDetail(l));

                var stage = (int)l.StageId;
                // Example: with a border of 100, an unlocked stage 42 can raise
                // unlockNormalLastStage and an unlocked stage 105 can raise
                // unlockSpecialLastStage. Locked stages are stored but raise neither. Because only
                // maxima are kept, the order of the list doesn't matter.
                if (stage <= GameData.Instance.specialStageBorder)
                {
                    if (stage > unlockNormalLastStage && l.Unlock == 1)
                        unlockNormalLastStage = stage;
                }
                else
                {
                    if (stage > unlockSpecialLastStage && l.Unlock == 1)
                        unlockSpecialLastStage = stage;
                }
            }
        }

    }

    public int      loginLap;

    public int      loginDays;

    public int      loginBonusReceive;

    public int      loginBonusType;

    public int      loginBonusItem;

    public int      loginBonusCount;

    public bool     openLoginBonusDialogFlag;

    public bool     getLoginBonusFlag;

    /// <summary>
    /// メッセージの単体情報
    /// </summary>
    public class MessageDetail {

        public int      id;

        public int      postType;           // 投稿タイプ

        public int postId;  // 投稿ID

        public string friendFacebookId; // Facebook友達からのメール(Facebookの友達ID)

        public string title;                // タイトル

        public string message;              // メッセージ内容

        public int      mailType;           // メールテンプレートID

        public int      itemType;           // アイテムタイプ

        public int      itemid;             // アイテムID

        public int      itemQunantity;      // 差し出しアイテム数

        public bool     postRead;

        /// <summary>
        /// Server ids and counts are cast to int; a PostRead of zero means unread.
        /// </summary>
        public MessageDetail(NetworkHelper.MessageDetail detail)
        {
            id = (int)detail.Id;
            this.postType = detail.PostType;
            this.postId = (int)detail.PostId;
            this.friendFacebookId = detail.FriendFacebookId;
            this.title = detail.Title;
            this.message = detail.Message;
            this.mailType = detail.MailType;
            this.itemType = detail.ItemType;
            this.itemid = (int)detail.ItemId;
            this.itemQunantity = (int)detail.ItemQunantity;
            this.postRead = detail.PostRead != 0;
        }
    }

    /// <summary>
    /// サーバからダウンロードしてきたメッセージ情報
    /// </summary>
    public class Message {
        /// <summary>
        /// The counts can be set from the server through SetCount and SetUnreadCount independently
        /// of details, so they may differ from details.Count.
        /// </summary>
        public Message()
        {
            details     = new List<MessageDetail>();
            
            unreadCount = 0;

            allCount    = 0;
        }

        public List<MessageDetail> details { get; private set; }

        public int  unreadCount { get; private set; }

        public int allCount { get; private set; }

        public MessageDetail this[int i] { get { return Find(i);} }

        // サーバーから削除する時に使用
        public void Clear(int id)
        {
            // id指定のデータを削除
            var d = Find(id);
            // An unknown id is ignored. After a removal, allCount is reset to the local list size,
            // and unreadCount is left unchanged.
            if (d == null)
                return;

            details.Remove(d);
            SetCount(details.Count);
        }

        private MessageDetail Find(int id)
        {
            foreach (MessageDetail d in details)
            {
                if (d.id == id)
                    return d;
            }
            return null;
        }

        public void SetUnreadCount(int count)
        {
            unreadCount = count;
        }

        // サーバ側から返ってきたカウントを保存
        public void SetCount(int count)
        {
            allCount = count;
        }

        // サーバーから取得した記録を保存(サーバーからの取得日時とずらしなし)
        public void Import(NetworkHelper.MessageDetail[] list)
        {
            // Rebuilds details and recounts unread messages from PostRead == 0; allCount ends
            // equal to the number of imported messages.
            details.Clear();

            unreadCount = 0;

            foreach (NetworkHelper.MessageDetail l in list)
            {
                details.Add(new MessageDetail(l));

                if (l.PostRead == 0)
                    unreadCount++;
            }

            allCount = details.Count;
        }
    }

    // メッセージ
    public Message                message;

    // バリケード情報
    public Barricade                barricade;

    // ネコ所持数
    public Ownership            ownership;

    // チュートリアルコマンドの表示状態
    public bool                 tutorialHomeMenuFirstPlay;

    // ゲームチュートリアル系の状態
    public bool                 tutorialHomeMenuSpecial;

    public bool                 tutorialHomeMenuBlock;

    // ゲーム内フローチュートリアル
    public GameTutorial           gameTutorial;

    // カード所持情報
    public CardList                 cardList;

    /// <summary>
    /// Private, so Instance is the only way to get an object. Creates every nested container empty
    /// for Import to fill, and sets Unity's target frame rate to 30 as a side effect of the first
    /// access to Instance.
    /// </summary>
    private UserData()
    {
        userActionPoint                     = new UserStaminaData();
        userOption                          = new UserOption();
        ownership                           = new Ownership();
        stage                              = new Stage();
        message                             = new Message();
        barricade                           = new Barricade();
        gameTutorial                         = new GameTutorial();
        tutorialHomeMenuFirstPlay           = true;
        tutorialHomeMenuSpecial             = true;
        tutorialHomeMenuBlock               = true;
        getLoginBonusFlag                   = false;
        openLoginBonusDialogFlag            = false;

        friendData                          = new FriendData();

        Application.targetFrameRate         = 30;

        cardList                            = new CardList();
    }

    /// <summary>
    /// バリケード情報単体
    /// </summary>
    public class BarricadeDetail
    {
        // ID
        public int id;

        // 開放ステータス
        public bool unlockStatus = false;

        /// <summary>
        /// Any nonzero UnlockStatus counts as unlocked.
        /// </summary>
        public BarricadeDetail(NetworkHelper.Barricade data)
        {
            this.id = (int)data.BarricadeId;

            this.unlockStatus = data.UnlockStatus != 0 ? true : false;
        }
    }

    /// <summary>
    /// バリケードの一覧を持つクラス
    /// </summary>
    public class Barricade
    {
        public Barricade()
        {
            details = new List<BarricadeDetail>();
        }

        public List<BarricadeDetail> details { get; private set;}

        /// <summary>
        /// Looks up by barricade id and returns null for an unknown id.
        /// </summary>
        public BarricadeDetail this[int i]{ get{ return Find(i);}}

        /// <summary>
        /// idで検索する
        /// </summary>
        private BarricadeDetail Find(int id)
        {
            foreach (BarricadeDetail d in details)
            {
                if (d.id == id)
                    return d;
            }
            return null;
        }

        /// <summary>
        /// バリケードリストの記録
        /// </summary>
        /// <param name="list"></param>
        public void Import(NetworkHelper.Barricade[] list)
        {
            // Each import replaces the whole list.
            details.Clear();

            foreach (NetworkHelper.Barricade l in list)
            {
                details.Add(new BarricadeDetail(l));
            }
        }
    }

    /// <summary>
    /// ゲーム内チュートリアル情報
    /// </summary>
    public class GameTutorialDetail
    {
        // ステージID
        public int stageid;

        // true で終了
        public bool confirm = false;

        public GameTutorialDetail(int id, bool flag)
        {
            this.stageid = id;

            this.confirm = flag;
        }
    }

    /// <summary>
    /// ゲーム内チュートリアルの一覧を持つクラス
    /// </summary>
    public class GameTutorial
    {
        public GameTutorial()
        {
            details = new List<GameTutorialDetail>();
        }

        public List<GameTutorialDetail> details { get; private set; }

        /// <summary>
        /// The argument is a stage id; null means that stage has no tutorial entry.
        /// </summary>
        public GameTutorialDetail this[int i] { get { return Find(i); } }

        /// <summary>
        /// idで検索する
        /// </summary>
        private GameTutorialDetail Find(int id)
        {
            foreach (GameTutorialDetail d in details)
            {
                if (d.stageid == id)
                    return d;
            }
            return null;
        }

        public void Import(int[] list)
        {
            // Each import recreates every entry with confirm false, so any confirm set earlier is
            // lost.
            details.Clear();

            foreach (int l in list)
            {
                details.Add(new GameTutorialDetail(l, false));
            }
        }
    }

    /// <summary>
    /// Stock count per TypeCharacter, filled from the server's cat list.
    /// </summary>
    public class Ownership
    {
        private class Character
        {
            public TypeCharacter type;
            public int number;

            public Character(TypeCharacter type, int number)
            {
                this.type = type;
                this.number = number;
            }
        }

        List<Character> items;

        public Ownership()
        {
            items = new List<Character>();
        }

        /// <summary>
        /// A missing type reads as 0, and a count above 999 reads as 999 while the stored number
        /// keeps its real value; for example, a stored 1200 reads as 999.
        /// </summary>
        public int this[TypeCharacter i] { get { var c = Find(i); return c == null ? 0 : c.number > 999 ? 999 : c.number; } }

        /// <summary>
        /// A type that was never imported is ignored, so Increment never adds an entry.
        /// </summary>
        public void Increment(TypeCharacter type)
        {
            var c = Find(type);

            if (c != null)
                c.number++;
        }

        /// <summary>
        /// Example: a stored 0 becomes -1 after the subtraction and is clamped back to 0.
        /// </summary>
        public void Decrement(TypeCharacter type)
        {
            var c = Find(type);

            if (c != null)
                if ((c.number -= 1) < 0)
                    c.number = 0;
        }

        public void Import(NetworkHelper.Cat[] cats)
        {
            // Swaps in a fresh list, so types missing from the response disappear; each CatId is
            // cast through int to TypeCharacter.
            items = new List<Character>();
            foreach(NetworkHelper.Cat cat in cats)
            {
                items.Add(new Character((TypeCharacter)(int)cat.CatId, (int)cat.Stock));
            }
        }
        /// <summary>
        /// Sets the count for one type and adds an entry with that count when the type is absent.
        /// </summary>
        public void Import(TypeCharacter type, int number)
        {
            var item = Find(type);
            if (item == null)
            {
                item = new Character(type, 0);
                items.Add(item);
            }
            item.number = number;
        }

        Character Find(TypeCharacter type)
        {
            foreach (Character item in items)
            {
                if (item.type == type)
                    return item;
            }
            return null;
        }
    }

    // シングルトン -->

    private static   UserData   sharedInstance = null;

    /// <summary>
    /// The object is created on first access, so the constructor's side effects happen then; every
    /// later access returns the same object.
    /// </summary>
    public static    UserData   Instance
    {
        get
        {
            if (sharedInstance == null)
                sharedInstance  = new UserData();

            return sharedInstance;
        }
    }

    // <-- シングルトン

    public int     displayGem
    {
        get
        {
            // Caps only the displayed value at 999; gem itself keeps the full amount.
            return gem > 999 ? 999 : gem;
        }
    }

    public int     displayMoney
    {
        get
        {
            // Caps only the displayed value at 999999; money itself keeps the full amount.
            return money > 999999 ? 999999 : money;
        }
    }

    /// <summary>
    /// ユーザデータを記録
    /// </summary>
    public void Import(NetworkHelper.GetUserData response)
    {
        money                                   = (int)response.CatCoin;                                                // キャッツカリカリ

        // Set before Value, whose setter compares against it.
        actionPointMax                           = (int)response.EnergyMax;

        userActionPoint.Value                    = (int)response.Energy;                                                 // AP

        // Passes the same Energy as the base count, and the server's current date lets the base
        // time be moved onto the local clock.
        userActionPoint.MakeRecoveryBaseDateTime(response.EnergyChangeDate, response.ServerDate, (int)response.Energy);
        
        // The recovery interval comes from GameData, not from the response.
        userActionPoint.RecoveryRequireSeconds   =  GameData.Instance.actionPointRecoveryRequireSeconds;

        gem                                     = (int)response.GoldTuna;                                               // ゴールデンツナ

        inviteCode                              = response.InviteCode;

        inviteCodeInputStatus                   = response.EnterInviteCode == 0 ? false : true;         // 招待コードを入力したかのステータス

        inquiryCode                             = response.InquiryCode;                                                 // 問い合わせコード

        // Must run before the unlock fields below, because they read the maxima this call
        // computes.
        stage.Import(response.StageList);

        // 非表示扱い。リリースバージョンで解放されているかもしれないエフェクト用データ成立のために使用している
        lastNomarlStageEffectFlag               = stage[MasterData.area.Count].stars > 0 ? true : false;

        unlockedLevel                           = stage.unlockNormalLastStage;

        unlockedArea                            = 0;
        // Finds the first area whose endLevel is at or above the last unlocked normal stage and
        // stores its one-based index. Example: with endLevels 10, 20 and 30 and a last stage of
        // 15, index 0 fails and index 1 matches, so unlockedArea is 2; a stage past 30 leaves it
        // at 0.
        for(var index = 0 ; index < MasterData.area.stages.Length ; index++){
            if(stage.unlockNormalLastStage <= MasterData.area.stages[index].endLevel){
                unlockedArea = index + 1;
                break;
            }
        }
        confirmedUnlockStageLevel               = stage.unlockNormalLastStage;

        unlockedSpecialLevel                    = stage.unlockSpecialLastStage;

        unlockedSpecialArea                     = 0;
        // The same search over the special area table, giving 0 when no special area's endLevel
        // reaches the last unlocked special stage.
        for(var index = 0 ; index < MasterData.specialarea.stages.Length ; index++){
            if(stage.unlockSpecialLastStage <= MasterData.specialarea.stages[index].endLevel){
                unlockedSpecialArea = index + 1;
                break;
            }
        }

        // Only the counts are taken from the response; message details aren't imported here and
        // keep their earlier contents.
        message.SetCount((int)response.PostCount);
        message.SetUnreadCount((int)response.NewPostCount);

        // Reaches ownership through the shared Instance rather than through this object's own
        // field.
        Instance.ownership.Import(response.CatList);

        pesterCount                             = response.PesterCount;

        // フレンドデータをリストに登録する
        friendData.Clear();
        // Rebuilds friendData in response order; a friend's presentFlag becomes true when its
        // FacebookId also appears in PesterUserList.
        for ( int i = 0; i < response.FacebookFriendList.Length; i++)
        {
            var newdetail = new FriendData.FriendDataDetail();                                                          // プレイヤーの保持するFacebook友達リスト

            newdetail.facebookFriendId = response.FacebookFriendList[i].FacebookId;

            newdetail.facebookFriendName = response.FacebookFriendList[i].FacebookName;

            newdetail.facebookFriendThumbnailURL = response.FacebookFriendList[i].FacebookPicture;

            newdetail.StagePosition       = response.FacebookFriendList[i].StageId;

            // 未確認
            newdetail.presentFlag = false; 

            // Scans the whole pester list for each friend and stops at the first match.
            for ( int j = 0; j < response.PesterUserList.Length; j++)
            {
                if (newdetail.facebookFriendId == response.PesterUserList[j].PesterUserId)
                {
                    newdetail.presentFlag = true; 
                    break;
                }
            }

            friendData.Add(newdetail);
        }

        // カード所持データをリストに登録する
        cardList.Clear();
        // Only cards with a nonzero Unlock enter cardList; a repeated id raises that card's amount
        // through Add.
        foreach (NetworkHelper.GetUserData.CardListList l in response.CardList)
        {
            if (l.Unlock == 0) continue;
            cardList.Add((int)l.CardId);
        }

        // バリケード情報を記録
        Instance.barricade.Import(response.BarricadeList);

        // ゲーム内チュートリアル情報を記録（チュートリアルステージIDだけM_Stageにセットしています。将来テーブルが変わるかも）
        int[]  array  = {1, 3, 4, 5, 6, 11, 12, 13, 14, 15, 21, 22, 25, 27};
        // Tutorial entries come from the fixed id array above, not from the response, and each one
        // starts unconfirmed.
        Instance.gameTutorial.Import(array);

    }

}
