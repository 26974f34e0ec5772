/*
 * Holds a bowling area's layout as a Unity asset. Stages are inclusive level ranges whose sizes
 * add up to the area's level count, and lock entries keyed by stage id mark the gated stages.
 */
using UnityEngine;

public class BowlingArea : ScriptableObject
{
    [System.Serializable]
    public class Stage
    {
        public int startLevel;
        public int endLevel;

        public int count
        {
            get
            {
                // The range is inclusive, so startLevel 1 and endLevel 10 gives 10 levels.
                return endLevel - startLevel + 1;
            }
        }
    }

    [System.Serializable]
    public class StageLock
    {
        public int stageId;
        public int id;
        public int stars;
    }

    public Stage[] stages;
    public StageLock[] stageLocks;

    public int Count
    {
        get
        {
            int cnt = 0;

            // Adds up each stage's inclusive count, so ranges 1–10 and 11–25 give 25.
            foreach (var stage in stages)
            {
                cnt += stage.count;
            }

            return cnt;
        }
    }

    public StageLock GetLock(int stageId)
    {
        foreach (StageLock lockData in stageLocks)
        {
            if (lockData.stageId == stageId)
            {
                return lockData;
            }
        }

        return null;
    }
    /// <summary>
    /// Returns true as soon as any lock entry carries this stageId; the entry's stars and id are
    /// not consulted.
    /// </summary>
    public bool IsLocked(int stageId)
    {
        foreach (StageLock lockData in stageLocks)
        {
            if (lockData.stageId == stageId)
            {
                return true;
            }
        }

        return false;
    }

    public int firstBlockStageId
    {
        get
        {
            // Needs at least one lock entry, because it reads the first element's stageId.
            return stageLocks[0].stageId;
        }
    }
}
