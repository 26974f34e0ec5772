/*
 * Keeps tip texts by string id in a Unity asset; the indexer scans details in order and returns
 * the first matching id, or null.
 */
using UnityEngine;

public class BowlingStagesTips : ScriptableObject
{
    [System.Serializable]
    public class Detail
    {
        public string id;
        public string description;
    }

    public Detail[] details;

    public Detail this[string i]
    {
        get
        {
            foreach (Detail val in details)
            {
                if (val.id == i)
                {
                    return val;
                }
            }
            return null;
        }
    }
}
