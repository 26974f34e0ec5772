public static class LevelDataUtility {
    #region Public
    public static int GetTotalPin(int stageId) {
        BowlingStages.Detail stage = MasterData.stages.FindByLevel(stageId);
        // Adds pins, bonus and BowlingStrike.count, and returns 0 when the stage id is unknown.
        return stage == null ? 0 : stage.levelData.numberOfPins + stage.levelData.numberOfBonus + BowlingStrike.count;
    }
    #endregion
}
