/*
 * User-facing strings for menus, dialogs, notifications, sharing and the support mail. Dialog text
 * writes bracketed hex color tags such as [000000] and \n line breaks directly into each literal,
 * so layout lives in the text. Entries containing {0:G} or {0:D2} need a string.Format argument
 * before they are displayed.
 */
using UnityEngine;

public static class MenuMessages
{
	/// <summary>
	/// Bracketed six-digit RGB hex tags. The messages below repeat these tags as literal text
	/// rather than concatenating these constants, so changing a constant here does not recolor
	/// them.
	/// </summary>
	public const string FontColorBlack = "[000000]";
	public const string FontColorOrange = "[FF8C00]";
	public const string FontColorPink = "[E85D86]";
	public const string FontColorRed = "[FF0000]";

	/// <summary>
	/// Five opening story pages, numbered 1 to 5, each with line breaks placed by hand.
	/// </summary>
	public const string StoryLineOpening1 = "みっちりする事が大好きな、\n不思議な生き物、みっちりねこ。\n今日もどこかでみっちりライフ♪";
	public const string StoryLineOpening2 = "ところがある日、\nみっちりする事に飽きたねこ達が\n各地へと旅に出てしまいました。";
	public const string StoryLineOpening3 = "みっちり出来なくなってしまった\nみっちりねこ！\nこのままではキャラクターの\n存続の危機に・・・。";
	public const string StoryLineOpening4 = "それを見た天才科学者ニャートン\n博士は、なんと夜なべで触れた\nねこを何でも吸い込む画期的な\n装置を発明してくれました！";
	public const string StoryLineOpening5 = "それいけ、みっちりねこ！\n各地に散らばったねこ達を集め、\n平和で幸せなみっちりライフを\n取り戻すのです！";

	/// <summary>
	/// Common is the bare heading. The area titles 2 to 5 repeat that heading text literally and
	/// add their own subtitle, and there is no Area1 title.
	/// </summary>
	public const string OmakeTitleCommon = "〜思い出の1ページ〜\n\n";
	public const string OmakeTitleArea2 = "〜思い出の1ページ〜\n\n「常夏の密室」\n - リゾートにて";
	public const string OmakeTitleArea3 = "〜思い出の1ページ〜\n\n「運ばれてどこまでも」\n - お菓子工場にて";
	public const string OmakeTitleArea4 = "〜思い出の1ページ〜\n\n「眠れる雪のねこ」\n - 氷の洞窟にて";
	public const string OmakeTitleArea5 = "〜思い出の1ページ〜\n\n「一度やってみたかった」\n - みっちり城にて";

	public const string noMessage = "[000000]メッセージはないにゃ";
	public const string deleteMessage = "[000000]メッセージを削除したにゃ";
	public const string postAllReceiveConfirm = "[000000]他のプレイヤーからもらった\n[E85D86]行動力[000000]を全て受け取るかにゃ？";
	public const string postAllReceiveResult = "[E85D86]行動力[000000]を受け取ったにゃ！";
	public const string PresentResult = "[000000]行動力を1つ\nプレゼントしたにゃ！";
	public const string changeFacebookId = "[000000]このFacebookアカウントは\n別のユーザーに使われているにゃ\n\nこのユーザーに\n切り替えるかにゃ？";
	public const string noFaceBookLogin = "[000000]Facebookにログインするにゃ";
	/// <summary>
	/// Carries no color tag. string.Format(FacebookInvite, 123) gives plain digits through the G
	/// format: 招待ID:123 followed by the rest.
	/// </summary>
	public const string FacebookInvite = "招待ID:{0:G},みっちり爽快ぼうりんぐゲームなのにゃ！";
	public const string FacebookInviteComplete = "[000000]Facebookフレンドに\n招待メッセージを送ったにゃ";
	public const string noFacebookLoginRanking = "[000000]Facebookにログインすると\nフレンドのランキングが見れるにゃ！";
	public const string ShareMessage = "[000000]シェアしてくれて\nありがとうにゃ！";

	/// <summary>
	/// The share texts and the two platform labels carry no color tags.
	/// </summary>
	public const string ShareTitleDescription = "みっちり爽快ぼうりんぐゲームにゃ！";
	public const string ShareGameDescription = "一緒に遊んで欲しいのにゃ（=´ω｀=）みっちり♪みっちり♪";
	public const string ShareAndroidMessage = "シェアして3つ回復（1日1回）";
	public const string ShareiOSMessage = "シェアするにゃ！";
	public const string noGooglePlay = "[000000]GooglePlayにログインするにゃ";
	public const string stage = "すてーじ {0:G}";
	public const string UnlockMessage = "{0:G}でアンロックする";	//アンロックまでに必要な★を表示
	/// <summary>
	/// D2 pads to at least two digits: 5 becomes 05, while 120 stays 120.
	/// </summary>
	public const string UnlockNeedStar = "[000000]アンロックするには、\nあと{0:D2}個の★が必要にゃ！";
	public const string UnlockAttention = "[FF0000]注意：すぺしゃるすてーじで\n獲得した★は数に入らないにゃ！";

	public const string UnlockGetStar = "★をあつめる";

	/// <summary>
	/// Stage1 and Stage2 each hold their own {0:G}, so each needs its own argument when formatted.
	/// Stage1 ends in \n and Stage2 starts with a red tag.
	/// </summary>
	public const string UnlockSpecialStage1 = "[000000]カードを{0:G}枚集めたので\n";	//カードの取得枚数
	public const string UnlockSpecialStage2 = "[FF0000]すぺしゃるすてーじ{0:G}[000000]まで\n遊べる様になったにゃ！\n\nクリア出来たらいいものをあげる\nからぜひ挑戦してみてにゃ！";

	public const string CreateUser = "[000000]UserIdとUUIDを\n入力して下さい。\nデバッグ用です。";

	public const string loginBonusCount = "[000000]ログインボーナス {0:G}回目！";

	public const string Maintenance = "[000000]メンテナンス中にゃ";

	/// <summary>
	/// BackTitle and Title share their first two lines and differ only in the closing request.
	/// </summary>
	public const string BackTitle = "[000000]アプリがバージョンアップ\nされているのにゃ\nタイトルに戻るにゃ";

	public const string Title = "[000000]アプリがバージョンアップ\nされているのにゃ\n最新版にアップデート\nして欲しいのにゃ";

        public const string InviteFacebookMessage = "友達と一緒にみっちりねこぼうりんぐを遊ぶにゃ！";

	public const string NoInviteInputCode = "[000000]招待コードを入力するにゃ";

	public const string InviteInputCodeUsed = "[000000]招待コードは入力済みにゃ";

	public const string InviteInputComplete = "[000000]招待コードの入力が完了したにゃ";

	public const string InviteInput = "[000000]お友達を招待して[FF0000]報酬[000000]をゲットにゃ！";

	public const string LoadingCampaign = "開催中のキャンペーンを\nよみこみ中にゃ";

        public const string NoCampain = "開催中のキャンペーンは\nないにゃ";

	public const string NoInputCampaignCode = "[000000]シリアルコードを入力するにゃ";

	public const string CampaignCodeUsed = "[000000]シリアルコードを入力して\nくれてありがとうにゃ！\nメッセージからプレゼントを\n受け取るのにゃ";

        public const string Campaign = "お友達の招待コードや\nキャンペーンのシリアル\nコードが入力できるにゃ";

	public const string CampaignInput = "[000000]シリアルコードを入力して\n[FF0000]報酬[000000]をゲットにゃ！";

	/// <summary>
	/// CampaignIDLimitError and CampaignIDError hold identical text, so a player sees no difference
	/// between the two cases.
	/// </summary>
	public const string CampaignIDLimitError = "[000000]そのキャンペーンはやって\nいないみたいだにゃ\nもう一度キャンペーンの\n内容を確認して欲しいにゃ";

	public const string CampaignIDError = "[000000]そのキャンペーンはやって\nいないみたいだにゃ\nもう一度キャンペーンの\n内容を確認して欲しいにゃ";

	public const string CampaignCodeError = "[000000]そのシリアルコードは\n存在しないのにゃ\nシリアルコードを\n見直してみて欲しいにゃ";

	public const string CampaignCodeUsedError = "[000000]そのシリアルコードは\nすでに使われているのにゃ";

	public const string ActionPiontMax = "[E85D86]行動力[000000]は満タンにゃ";

	public const string ActionPointRecoveryConfirm = "[E85D86]行動力[000000]を回復するかにゃ？";

	/// <summary>
	/// The {0:G} count is wrapped in the orange tag and followed by a switch back to black.
	/// </summary>
	public const string ActionPointRecoveryMax = "[E85D86]行動力[000000]を[FF8C00]{0:G}[000000]に回復したにゃ!";

	/// <summary>
	/// Most NoActionPointLabel entries are partial phrases. 0, 1, 5 and 6 end mid-sentence, 2 and 4
	/// start mid-sentence, and 3 holds a {0:G} count.
	/// </summary>
	public const string NoActionPointLabel0 = "[E85D86]行動力[000000]を回復するには";

	public const string NoActionPointLabel1 = "[E85D86]行動力[000000]が足りないのにゃ…。\n[E85D86]行動力[000000]を回復するには";

	public const string NoActionPointLabel2 = "[000000]が必要なのにゃ！";

	public const string NoActionPointLabel3 = "[E85D86]行動力[000000]を[E85D86]{0:G}[000000]に回復するかにゃ？";

	public const string NoActionPointLabel4 = "[000000]を購入するかにゃ？";

	public const string NoActionPointLabel5 = "[000000]すてーじをアンロックするには";

	public const string NoActionPointLabel6 = "[E85D86]金のまぐろ[000000]が足りないのにゃ…。\n[E85D86]行動力[000000]を回復するには";

	/// <summary>
	/// Also opens mid-sentence and, unlike its neighbors, carries no color tag.
	/// </summary>
	public const string NoGemLabel = "が足りないのにゃ";

	public const string GoBackLogin = "[000000]タイトルに戻るかにゃ？";

	public const string notificationActionpoint = "行動力が満タンになったにゃ！\n転がる準備は万端なのにゃ！";
	public const string notificationLoginBonus = "ログインボーナスを受け取ったかにゃ？";
	public const string notificationNoLogin3Days = "久しぶりに遊んで欲しいのにゃ！";

	/// <summary>
	/// Same text as Messages.connectionError with a black tag in front.
	/// </summary>
	public const string NetworkError = "[000000]通信接続に失敗したのにゃ…\n通信環境の良い場所でリトライ\nしてみてほしいにゃ";

	public const string GameQuit = "[000000]ゲームを終了するかにゃ？";

        //キャラ説明用文字列
	public const string skillKihon = "・何もないけどがんばるにゃ！";
	/// <summary>
	/// The skill lines cover six names that match TypeCharacter members: Kihon, Mike, Prince,
	/// Zipper, Red and Umibozu. Each starts with ・.
	/// </summary>
	public const string skillMike = "・何もないけど何とかするにゃ！";
        public const string skillPrince = "・何もないけどイケてるにゃ！";
        public const string skillZipper = "・何もないけど心はあるにゃ！";
        public const string skillRed = "・何もないけど努力と根性にゃ！";
        public const string skillUmibozu = "・何もないけど癒し系にゃ！";

	//ヘルプ用
	public const string tipsTitle1 = "スタートダッシュにゃ";

	//お問い合わせからメール送信タグ用文字列
	public const string domain = "@support.example";
	/// <summary>
	/// mailBody, mailDate and the prompt lines end with \n. mailDevice, mailUserId,
	/// mailApplicationVersion and mailOSVersion end with a full-width colon and no \n, so a value
	/// can follow on the same line.
	/// </summary>
	public const string mailTitle = "【お問い合わせ】";
	public const string mailBody = "【お問い合わせ内容】\n";
	public const string mailBodyAttention = "本アプリに関するご不明点及びご意見、発生した現象などをご入力ください。\n";
	public const string mailDate = "【発生日時、頻度】\n";
	public const string mailDateTime = "発生した現象の日時をご入力ください。\n";
	public const string mailDateFrequency = "発生した現象の頻度をご入力ください。\n";
	public const string mailDateAttention = "※以下の文章は削除しないでください。\n";
	public const string mailDevice = "デバイス情報：";
	public const string mailUserId = "ユーザーID：";
	public const string mailApplicationVersion = "アプリバージョン：";
	public const string mailOSVersion = "OSバージョン：";
	/// <summary>
	/// Footers 1 to 3 end with \n; footer 4 has none.
	/// </summary>
	public const string mailFooter1 = "１．ユーザーサポートの対応時間は平日１０：００～１７：００（土曜、日曜、祝日、年末年始はお休みいたします）。受付時間は24時間です。\n";
	public const string mailFooter2 = "２．返信は混雑状況や内容によってはお時間を要する場合がございますので、予めご了承ください。\n";
	/// <summary>
	/// Repeats the support domain as literal text, so changing the domain constant leaves this line
	/// unchanged.
	/// </summary>
	public const string mailFooter3 = "３．ドメイン指定などをおこなっている場合、サポートからのメール（@support.example）を受信できるようにしてください。\n";
	public const string mailFooter4 = "４．画像を添付していただく際は一度のやり取りで１枚まで。画像フォーマットはJPG、PNG、GIFのみです。";
}
