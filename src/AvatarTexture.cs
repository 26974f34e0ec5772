/*
 * Keeps avatar textures in a list, with the least recently used at the front, and reaches them
 * through a lazily created singleton. Find matches by URL, drops entries older than 24 hours, and
 * moves a hit to the back. Add appends and trims from the front once the count reaches limit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Texture2D cache class
/// </summary>
/// <remarks>
/// limit=100
/// </remarks>
/// <example>
/// [usage]
///    Push: AvatarTexture.Instance.Add(url, id, tex);
///    Pull: AvatarTexture.Instance.Find(url);
/// </example>
public class AvatarTexture {
    public const int limit = 100;
    LinkedList<TextureCacheDetail> TextureCacheList = new LinkedList<TextureCacheDetail>();
    static AvatarTexture sharedInstance = null;

    #region Get Instance
    public static AvatarTexture Instance {
        get {
            if (sharedInstance == null)
                sharedInstance = new AvatarTexture();
            return sharedInstance;
        }
    }
    #endregion

    public Texture2D Find(string url) {
        foreach (TextureCacheDetail iter in TextureCacheList) {
            if (iter.url == url) {
                DateTime createTime = iter.createTime;    //生成された時間
                // Entries older than 24 hours count as missing and are removed from the list.
                if (createTime.AddHours(24) < DateTime.Now) {
                    // Changing the list inside the foreach works only because the method returns
                    // at once, before the enumerator advances again.
                    TextureCacheList.Remove(iter);
                    return null; //アバターの場合は情報発生日から24時間以上経過しているものについては再取得する
                }
                UpdateList(iter);
                return iter.texture;
            }
        }
        return null;
    }

    public void Add(string url, string facebookid, Texture2D tex) {
        TextureCacheDetail detail = new TextureCacheDetail(url, facebookid, tex);
        // Add does not check for an existing URL, and Find returns the match nearest the front.
        TextureCacheList.AddLast(detail);
        // The check is >= rather than >, so the list never exceeds 99. For example, adding to 99
        // entries makes 100, and then the front entry is removed.
        if (TextureCacheList.Count >= limit)
            TextureCacheList.Remove(TextureCacheList.First);
    }
    public void UpdateList(TextureCacheDetail detail) {
        // Removes by reference, because TextureCacheDetail does not override equality.
        TextureCacheList.Remove(detail);
        TextureCacheList.AddLast(detail);
    }
    public void Destroy() {
        TextureCacheList.Clear();
    }
    #region internal class
    public class TextureCacheDetail {
        public readonly string facebookid;
        public readonly string url;
        public readonly Texture2D texture;
        public readonly DateTime createTime;
        public TextureCacheDetail(string url, string facebookid, Texture2D tex) {
            this.facebookid = facebookid;
            this.url = url;
            this.texture = tex;
            this.createTime = DateTime.Now;
        }
    }
    #endregion
}
