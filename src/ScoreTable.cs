/*
 * Shows a popup with a stage's three score thresholds, with an optional extra-mission section. It
 * opens and closes by playing the contents' tweens forward or in reverse. OnFinished, run after a
 * tween pass, either hides the contents or enables closing. Closing is then possible by clicking
 * the button or pressing Escape, and enableButton makes sure each open accepts only one close.
 */
using UnityEngine;

public class ScoreTable : SingletonMonoBehaviour<ScoreTable> {
    #region Field
    public GameObject contents;
    public GameObject extraContents;
    public UIEventListener listener;
    public UILabel[] labels;
    public UISprite border;

    public Extra extra;
    public Clip clip;

    private bool reverse;
    private bool enableButton;
    private UITweener[] tweens;
    #endregion

    #region Property
    public bool isActive => contents.activeSelf;
    #endregion

    #region Startup/Update
    private void Start() {
        listener.onClick = OnClickButton;
        // The tweens are collected before the contents are disabled.
        tweens = contents.GetComponents<UITweener>();
        contents.SetActive(false);
    }

    private void Update() {
        // Escape behaves like the button. The flag is cleared first, so repeated presses do not
        // run Hide again.
        if (enableButton && Input.GetKeyDown(KeyCode.Escape)) {
            enableButton = false;
            TinyAudio.PlaySE(clip.ok);
            Hide();
        }
    }
    #endregion


    #region Action
    public void Show(int stageId, Type type) {
        // contents stay active until the close tween finishes, so Show is ignored during closing.
        if (isActive) return;

        BowlingStages.Detail stage = MasterData.stages.FindByLevel(stageId);
        if (stage == null) return;

        // stage.scoreTable must have at least three entries.
        for (int i = 0; i != 3; ++i)
            labels[i].text = stage.scoreTable[i] + " 以上";
        switch (type) {
            case Type.Simple:
                extraContents.SetActive(false);
                border.height = 520;
                break;
            case Type.Extra:
                extraContents.SetActive(true);
                border.height = 860;
                extra.stamp.spriteName = "stamp_blank";
                extra.description.text = ExtraMission.GetDescription(stageId);
                extra.reward.text = ExtraMission.GetReward(stageId).ToString();
                break;
            // This case differs from Extra only in the stamp sprite.
            case Type.ExtraCompleted:
                extraContents.SetActive(true);
                border.height = 860;
                extra.stamp.spriteName = "stamp";
                extra.description.text = ExtraMission.GetDescription(stageId);
                extra.reward.text = ExtraMission.GetReward(stageId).ToString();
                break;
        }

        contents.SetActive(true);
        TinyAudio.PlaySE(clip.open);
        // A forward pass leaves reverse false, so OnFinished enables the button instead of hiding.
        reverse = false;
        foreach (UITweener tw in tweens) tw.PlayForward();
    }

    private void Hide() {
        if (!isActive) return;

        TinyAudio.PlaySE(clip.close);
        reverse = true;
        foreach (UITweener tw in tweens) tw.PlayReverse();
    }

    private void OnClickButton(GameObject sender) {
        if (!enableButton) return;

        enableButton = false;
        TinyAudio.PlaySE(clip.ok);
        Hide();
    }

    public void OnFinished() {
        // After a reverse pass the contents are switched off, which lets Show open the popup
        // again.
        if (reverse) contents.SetActive(false);
        else enableButton = true;
    }
    #endregion

    #region Nested
    [System.Serializable]
    public class Extra {
        public UILabel description;
        public UILabel reward;
        public UISprite stamp;
    }

    [System.Serializable]
    public class Clip {
        public AudioClip ok;
        public AudioClip open;
        public AudioClip close;
    }

    public enum Type { Simple, Extra, ExtraCompleted }
    #endregion
}
