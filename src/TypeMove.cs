/// <summary>
/// Once is 0, so an unset field defaults to Once.
/// </summary>
public enum TypeMove
{
	Once,  //一往復(デフォルト,ループ無し)
	Loop,  //ループ
	PingPong, //往復ループ
}
