/// <summary>
/// Unknown is last, at 19, so an unset value reads Normal, not Unknown.
/// </summary>
public enum TypeField
{
	Normal,     //通常
	Start,      //スタート地点
	Goal,       //ゴール地点
	CheckPoint, //チェックポイント(シーン再開地点)
	BridgeShort,//ブリッジ（短）
	Bridge,     //ブリッジ（長）
	Overpass,   //陸橋
	RightSideFall,  //右側落下
	LeftSideFall,   //左側落下
	BothSidesFall,  //両側落下
	CenterFall,     //中央落下
	Fall,           //落下
	RightDownslope, //右降り坂
	LeftDownslope,  //左降り坂
	Downslope,      //降り坂
	ConveyorToLeft,  //左ベルト
	ConveyorToRight, //右ベルト
	LeftRaised, //左が盛り上がる
	RightRaised, //右が盛り上がる
	Unknown //エラー
}
