/// <summary>
/// Static fields holding one instance per master table, shared program-wide; area and specialarea
/// both use the BowlingArea type.
/// </summary>
public static class MasterData
{
	public static MasterCharacter character;
	public static MasterScore score;
	public static MasterPayment payment;
	public static MasterCardStage cardstage;
	public static MasterCard card;
	public static BowlingStagesReward reward;
	public static BowlingStages stages;
	public static BowlingArea area;
	public static BowlingArea specialarea;
	public static BowlingStagesTips stagetips;
}
