/*
 * Collects avatar image requests in a queue, then one coroutine downloads each texture missing
 * from TextureCache, stores it there, and packs all textures of the pass into a new atlas. The new
 * atlas replaces the previous one and is handed to onFinished. Awake must run before Request,
 * since the queue is created there. The process flag keeps two passes from running at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AvatarAtlasManager : MonoBehaviour {
    #region Field
    public TexturePadding pad;
    public OnFinished onFinished;

    private Queue<Item> queue;
    private bool process;
    #endregion

    #region Property
    public UIAtlas atlas { get; private set; }
    #endregion

    #region Action
    public void Load() {
        // While a pass runs, this does nothing, but the running loop still drains anything
        // enqueued before the queue empties.
        if (process == false)
          StartCoroutine("DoLoad");
    }

    public void Request(string facebookId, string url) {
        // Duplicates are only checked against requests still waiting; an id already loaded into
        // the current atlas is queued again.
        if (Find(facebookId) == null)
            queue.Enqueue(new Item(facebookId, url));
    }

    private IEnumerator DoLoad() {
        process = true;

        List<Texture2D> list = new List<Texture2D>();
        while (queue.Count > 0) {
            Item item = queue.Dequeue();
            Texture2D texture = TextureCache.Instance[item.facebookId];
            if (texture==null) {
                HTTP.Request request = new HTTP.Request("GET", item.url);
                request.Send();
                // Polls once per frame, so downloads happen one after another, not in parallel.
                while (request.isDone == false)
                    yield return null;
                if (request.exception == null) {
                    texture = new Texture2D(80, 80);
                    texture.name = item.facebookId;
                    texture.LoadImage(request.response.Bytes);
                    TextureCache.Instance.Add(item.facebookId, texture);
                }
            }
            list.Add(texture);
        }

        if (atlas != null) {
            Material material = atlas.spriteMaterial;
            if (material != null) {
                // The old atlas's texture and material are destroyed explicitly before its
                // GameObject, so they are not left behind when the atlas is replaced.
                if (material.mainTexture != null) Destroy(material.mainTexture);
                Destroy(material);
            }
            Destroy(atlas.gameObject);
        }
        atlas = UIAtlasUtility.CreateCustom(list.ToArray(), 512, 512, 82, 82, pad);
        if (atlas != null)
            atlas.transform.parent = transform;

        // The flag is cleared before the callback, so the callback can start another pass with
        // Load.
        process = false;
        if (onFinished != null)
            onFinished(atlas);
    }
    #endregion

    #region Startup
    private void Awake() {
        queue = new Queue<Item>();
    }
    #endregion

    #region Helper
    private Item Find(string facebookId) {
        foreach (Item i in queue)
            if (i.facebookId == facebookId)
                return i;
        return null;
    }
    #endregion

    #region Nested
    public class Item {
        public string url;
        public string facebookId;

        public Item(string facebookId, string url) {
            this.facebookId = facebookId;
            this.url = url;
        }
    }

    public delegate void OnFinished(UIAtlas atlas);
    #endregion

    private void OnDestroy() {
         // A coroutine started by name can only be stopped by name, which matches the
         // StartCoroutine("DoLoad") call.
         StopCoroutine("DoLoad");
    }

}
