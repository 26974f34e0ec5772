/// <summary>
/// Undefined is 0; the fifteen characters take 1 to 15, matching Define.characterMax.
/// </summary>
public enum TypeCharacter
{
	Undefined,
	Kihon,		///キホン
	Mike,		///ミーク
	Usi,		///ウシ
	Prince,		///ショージ王子
	Umibozu,	///海坊主
	Tono,		///ナイト
	Zipper,		///ジッパー
	Meitantei,	///メーコ
	Mucho,		///ムーチョ
	Boss,		///ドン・ボス
	KigyouSenshi,	///キギョーセンシ
	Red,		///レッドラム
	MechMitanex,	///ロボ
	Maoh,		///マオー
	Mitanex	///プールネコ
}
