// Stand-in for the Facebook Unity SDK's delegates and HttpMethod (namespace Facebook).
namespace Facebook
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate(FBResult result);

	public enum HttpMethod
	{
		GET = 0,
	}
}
