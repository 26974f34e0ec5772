/// <summary>
/// Builds the extra-mission text and reward for a stage from master stage data found by stage id.
/// </summary>
public static class ExtraMission {
    public static string GetDescription(int stageId) {
        // The stage result is used without a null check, so the id must match a stage.
        BowlingStages.Detail stage = MasterData.stages.FindByLevel(stageId);
        string description = string.Empty;
        // Mission types without a case leave the description as an empty string.
        switch (stage.extraMission) {
            case TypeExtraMission.DestroyBox:
                // extraMissionMagic is the count placed into the text, and "\n" splits the message
                // over two lines.
                description += "箱を" + stage.extraMissionMagic.ToString() + "個以上\n壊すのにゃ！";
                break;
            case TypeExtraMission.DontDestroyBox:
                description += "箱を壊さないで\n星を" + stage.extraMissionMagic.ToString() + "個集めるのにゃ！";
                break;
            case TypeExtraMission.DontDestroySnowman:
                description += "雪だるまを壊さないで\n星を" + stage.extraMissionMagic.ToString() + "個集めるのにゃ！";
                break;
            case TypeExtraMission.Accelerate:
                description += "加速する床を" + stage.extraMissionMagic.ToString() + "回\n以上踏むのにゃ！";
                break;
            case TypeExtraMission.JumpOverHeavy:
                description += "むっちりを" + stage.extraMissionMagic.ToString() + "匹以上飛び越えるにゃ！";
                break;
            case TypeExtraMission.CatchTheBus:
                description += "バスの上に" + stage.extraMissionMagic.ToString() + "回以上乗るのにゃ！";
                break;
            case TypeExtraMission.Penetration:
                description += "百ねこの王のなわばりに" + stage.extraMissionMagic.ToString() + "回以上入るのにゃ！";
                break;
            case TypeExtraMission.Infiltration:
                description += "にんじゃに見付からずに\n星を" + stage.extraMissionMagic.ToString() + "個集めるのにゃ！";
                break;
            case TypeExtraMission.NoItems:
                description += "アイテムを取らないで\n星を" + stage.extraMissionMagic.ToString() + "個集めるのにゃ！";
                break;
        }
        return description;
    }


    public static int GetReward(int stageId) {
        BowlingStages.Detail stage = MasterData.stages.FindByLevel(stageId);
        // Reads the reward straight from the stage record, again without a null check.
        return stage.extraMissionReward;
    }

    public enum State {
        Locked,
        Unlocked,
        Completed,
    }
}
