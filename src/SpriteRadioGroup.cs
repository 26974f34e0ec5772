/*
 * Keeps one selected SpriteRadioItem among items. Initialize must run, on Awake or by a caller, to
 * wire clicks and deselect all items. A selection deselects the previous item and reports the new
 * item's index.
 */
using UnityEngine;

public class SpriteRadioGroup : MonoBehaviour {
    #region Field
    public SpriteRadioItem[] items;
    public bool initializeOnAwake;
    public OnSelected onSelected;
    #endregion

    #region Property
    public SpriteRadioItem selected { get; private set; }
    #endregion

    #region Behaviour
    void Awake() {
        if (initializeOnAwake) Initialize();
    }
    #endregion


    #region Action
    public void Initialize() {
        foreach (SpriteRadioItem item in items) {
            // Each item needs a UIEventListener component.
            UIEventListener listener = item.GetComponent<UIEventListener>();
            listener.onClick = OnClickItem;
            item.Deselect();
        }
    }

    /// <summary>
    /// An index matching no item changes nothing and fires no callback.
    /// </summary>
    public void Select(int index) {
        foreach (SpriteRadioItem item in items) {
            if (item.GetIndex() == index) {
                Select(item);
                break;
            }
        }
    }

    public void Select(SpriteRadioItem item) {
        if (selected != item) {
            if (selected != null) selected.Deselect();
            item.Select();
            selected = item;
        }

        // The callback fires even when the same item is selected again.
        if (onSelected != null)
            onSelected(selected.GetIndex());
    }

    /// <summary>
    /// Clearing does not invoke onSelected.
    /// </summary>
    public void Clear() {
        if (selected != null) {
            selected.Deselect();
            selected = null;
        }
    }
    #endregion

    #region Helper
    private void OnClickItem(GameObject sender) {
        SpriteRadioItem item = sender.GetComponent<SpriteRadioItem>();
        if (item != null)
            Select(item);
    }
    #endregion

    #region Nested
    public delegate void OnSelected(int index);
    #endregion
}
