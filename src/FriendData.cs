/*
 * Holds a list of friend records. It can find the friends at a given stage position or look up one
 * friend by id.
 */
using System;
using System.Collections.Generic;

public class FriendData {
    public List<FriendDataDetail> friendList;

    public class FriendDataDetail {
        public String facebookFriendId;
        public String facebookFriendName;
        public String facebookFriendThumbnailURL;
        public ulong StagePosition;
        public bool presentFlag;
    }

    public FriendData()
    {
        friendList = new List<FriendDataDetail>();
    }

    /// <summary>
    /// Matches StagePosition exactly and returns an empty list when nothing matches.
    /// </summary>
    public List<FriendDataDetail> GetStageList(ulong stageId)
    {
        return friendList.FindAll(delegate(FriendDataDetail detail) {
            return detail.StagePosition == stageId;
        });
    }

    public FriendDataDetail GetFriendDataDetail(String friendId)
    {
        // Ids are compared by string equality; returns the first match, or null if there is none.
        return friendList.Find(delegate(FriendDataDetail detail) {
            return detail.facebookFriendId == friendId;
        });
    }

    public void Clear()
    {
        friendList.Clear();
    }

    public void Add(FriendDataDetail detail)
    {
        friendList.Add(detail);
    }
}
