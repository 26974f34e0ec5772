/// <summary>
/// Holds string constants for analytics event names and their parameter keys. The constants after
/// each event name are the parameters logged with it, so changing a value changes what is reported.
/// </summary>
public class FlurryEvent
{
	public const string ClearStage = "ClearStage";
	// パラメータ
	public const string ClearStage_Id = "StageId";

	public const string ClearSpecial = "ClearSpecial";

	public const string UsedCat = "UsedCat";
	// パラメータ
	public const string UsedCat_Id = "Id";
	public const string UsedCat_Stage = "Stage";

	public const string SoldTuna = "SoldTuna";
	// パラメータ
	public const string SoldTuna_Pack = "Pack";

	public const string UsedTuna = "UsedTuna";
	public const string UsedTuna_ActionPont = "ActionPont";
	public const string UsedTuna_UnlockStage = "UnlockStage";
	public const string UsedTuna_PurchaseCat = "PurchaseCat";
	public const string UsedTuna_Attribute = "Attribute";
}
