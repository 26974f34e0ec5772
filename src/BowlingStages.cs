/*
 * Stores per-level stage definitions as a Unity asset, each with score thresholds, a layout and
 * extra-mission settings, looked up by level.
 */
using UnityEngine;

public class BowlingStages : ScriptableObject
{
    [System.Serializable]
    public class Detail
    {
        public string id;
        public int level;
        public int[] scoreTable;            // 評価スコア
        public LevelData levelData;         // 配置図
        public TypeExtraMission extraMission;
        public int extraMissionMagic;
        public int extraMissionReward;
    }

    public Detail[] details;

    public int Count
    {
        get
        {
            return details.Length;
        }
    }

    public Detail FindByLevel(int level)
    {
        // Scans in order and returns the first detail whose level matches, or null when none does.
        foreach (var detail in details)
        {
            if (detail.level == level)
            {
                return detail;
            }
        }

        return null;
    }
}
