/*
 * Maps stage levels to reward amounts in a Unity asset; FindByLevel scans details and returns the
 * first entry with that level, or null.
 */
using UnityEngine;

public class BowlingStagesReward : ScriptableObject
{
    [System.Serializable]
    public class Detail
    {
        public int level;
        public int amount;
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
