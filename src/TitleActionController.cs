/*
 * Drives a title screen of nine tweened cat pieces, where each piece's animation alternates
 * between playing forward and in reverse, tracked by one flag per piece. Awake and Start build a
 * list of the nine tween actions and set every flag to true. PlayRandom then raises a request that
 * the next Update consumes by running one randomly chosen action. A click runs its piece's tween
 * directly, but is ignored while an earlier click is still marked, and only PlayRandom clears that
 * mark. LogoActive reveals the logo object that Awake hides.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TitleActionController : MonoBehaviour {
    // Tween設定用のTweenPositionとTweenRotation
    public TweenPosition positionCat1;
    public TweenRotation rotationCat1;
    public TweenPosition positionCat2;
    public TweenScale scaleCat3;
    public TweenPosition positionCat4;
    public TweenPosition positionCat5;
    public TweenRotation rotationCat5;
    public TweenRotation rotationCat6;
    public TweenPosition positionCat7;
    public TweenPosition positionCat8;
    public TweenPosition positionCat9;
    // Tween状態を管理するフラグ(true:正方向 false:逆方向)
    private bool[] moveArray_;
    // ランダムにアニメーションを再生するフラグ
    private bool moveRandom_;
    // クリック中をチェックするフラグ
    private bool click_;
    // 表示用のLogoゲームオブジェクト        
    public GameObject logoLast;
    // アクション格納用リスト
    private List<Action> actionList_;
    // Random格納用
    private System.Random random_;

    // Use this for initialization
    void Awake() {
        // The list and the random source are created here so they exist before Initialize fills
        // the list in Start; the logo stays hidden until LogoActive is called.
        actionList_ = new List<Action>();
        random_ = new System.Random();
        logoLast.SetActive(false);
    }

    // Use this for initialization
    void Start() {
        Initialize();
        // Start runs before the first Update, so the request raised here is served on the first
        // frame by one of the nine actions.
        PlayRandom();
    }
    
    // Update is called once per frame
    private void Update() {
        if (moveRandom_) {
            moveRandom_ = false;
            // Next(Count) returns 0 to 8 for the nine actions; for example, 4 runs TweenCat5.
            // Clearing the flag first limits each request to one action, so no further random
            // action starts until PlayRandom is called again.
            actionList_[random_.Next(actionList_.Count)]();
        }
    }

    void Initialize() {
        // Action名でアクション追加
        actionList_.Add(TweenCat1);
        actionList_.Add(TweenCat2);
        actionList_.Add(TweenCat3);
        actionList_.Add(TweenCat4);
        actionList_.Add(TweenCat5);
        actionList_.Add(TweenCat6);
        actionList_.Add(TweenCat7);
        actionList_.Add(TweenCat8);
        actionList_.Add(TweenCat9);
        // アクションの数だけフラグを格納する配列の用意
        moveArray_ = new bool[actionList_.Count];
        // 初期化用のフラグ設定
        for (int i = 0; i < moveArray_.Length; i++) {
            // True means the next call plays forward, so every piece first moves forward from its
            // starting pose.
            moveArray_[i] = true;
        }
    }

    // -ランダム再生---------------------------------------------------------------
    public void PlayRandom() {
        // クリック処理中でなければ
        if (!click_) {
            // ランダムな再生をTrueに
            moveRandom_ = true;
        }
        else
        {
            // クリック処理中だと思われるため、クリックフラグを初期化
            click_ = false;
            // 何らかの原因でランダムな再生がFalseになっていた場合は、Trueに
            if (!moveRandom_) {
                // Both branches leave moveRandom_ true. The click branch also clears click_, which
                // is the only place the click lock is released.
                moveRandom_ = true;
            }
        }
    }
    // -Cat1---------------------------------------------------------------------
    // Cat1クリック時のイベント処理
    public void OnClickCat1() {
        // A click is refused while click_ is set, so only one clicked tween can start until
        // PlayRandom releases the lock; the clicked tween can still run alongside a random one.
        if (click_) {
            return;
        }
        click_ = true;
        TweenCat1();
    }
    // Cat1のTween処理
    void TweenCat1() {
        // 移動状態に応じてTweenの動きをかえる
        if (moveArray_[0]) {
            // The flag flips before playing, so calls alternate: true plays forward and leaves
            // false, and the next call plays reverse and leaves true. Clicked and random calls
            // share this flag.
            moveArray_[0] = false;
            positionCat1.PlayForward();
            rotationCat1.PlayForward();
        }
        else {
            moveArray_[0] = true;
            positionCat1.PlayReverse();
            rotationCat1.PlayReverse();
        }
    }
    // -Cat2---------------------------------------------------------------------
    // Cat2クリック時のイベント処理
    public void OnClickCat2() {
        if (click_) {
            return;
        }
        click_ = true;
        TweenCat2();
    }
    // Cat2のTween処理
    void TweenCat2() {
        // 移動状態に応じてTweenの動きをかえる
        if (moveArray_[1]) {
            moveArray_[1] = false;
            positionCat2.PlayForward();
        }
        else {
            moveArray_[1] = true;
            positionCat2.PlayReverse();
        }
    }
    // -Cat3---------------------------------------------------------------------
    // Cat3クリック時のイベント処理
    public void OnClickCat3() {
        if (click_) {
            return;
        }
        click_ = true;
        TweenCat3();
    }
    // Cat3のTween処理
    void TweenCat3() {
        // 移動状態に応じてTweenの動きをかえる
        if (moveArray_[2]) {
            moveArray_[2] = false;
            // Cat3 animates scale only, using the same toggle on slot 2.
            scaleCat3.PlayForward();
        }
        else {
            moveArray_[2] = true;
            scaleCat3.PlayReverse();
        }
    }
    // -Cat4---------------------------------------------------------------------
    // Cat4クリック時のイベント処理
    public void OnClickCat4() {
        if (click_) {
            return;
        }
        click_ = true;
        TweenCat4();
    }
    // Cat4のTween処理
    void TweenCat4() {
        // 移動状態に応じてTweenの動きをかえる
        if (moveArray_[3]) {
            moveArray_[3] = false;
            positionCat4.PlayForward();
        }
        else {
            moveArray_[3] = true;
            positionCat4.PlayReverse();
        }
    }
    // -Cat5---------------------------------------------------------------------
    // Cat5クリック時のイベント処理
    public void OnClickCat5() {
        if (click_) {
            return;
        }
        click_ = true;
        TweenCat5();
    }
    // Cat5のTween処理
    void TweenCat5() {
        // 移動状態に応じてTweenの動きをかえる
        if (moveArray_[4]) {
            moveArray_[4] = false;
            positionCat5.PlayForward();
            rotationCat5.PlayForward();
        }
        else {
            moveArray_[4] = true;
            positionCat5.PlayReverse();
            rotationCat5.PlayReverse();
        }
    }
    // -Cat6---------------------------------------------------------------------
    // Cat6クリック時のイベント処理
    public void OnClickCat6() {
        if (click_) {
            return;
        }
        click_ = true;
        TweenCat6();
    }
    // Cat6のTween処理
    void TweenCat6() {
        // 移動状態に応じてTweenの動きをかえる
        if (moveArray_[5]) {
            moveArray_[5] = false;
            // Cat6 animates rotation only, on slot 5.
            rotationCat6.PlayForward();
        }
        else {
            moveArray_[5] = true;
            rotationCat6.PlayReverse();
        }
    }
    // -Cat7---------------------------------------------------------------------
    // Cat7クリック時のイベント処理
    public void OnClickCat7() {
        if (click_) {
            return;
        }
        click_ = true;
        TweenCat7();
    }
    // Cat7のTween処理
    void TweenCat7() {
        // 移動状態に応じてTweenの動きをかえる
        if (moveArray_[6]) {
            moveArray_[6] = false;
            positionCat7.PlayForward();
        }
        else {
            moveArray_[6] = true;
            positionCat7.PlayReverse();
        }
    }
    // -Cat8---------------------------------------------------------------------
    // Cat8クリック時のイベント処理
    public void OnClickCat8() {
        if (click_) {
            return;
        }
        click_ = true;
        TweenCat8();
    }
    // Cat8のTween処理
    void TweenCat8() {
        // 移動状態に応じてTweenの動きをかえる
        if (moveArray_[7]) {
            moveArray_[7] = false;
            positionCat8.PlayForward();
        }
        else {
            moveArray_[7] = true;
            positionCat8.PlayReverse();
        }
    }
    // -Cat9---------------------------------------------------------------------
    // Cat9クリック時のイベント処理
    public void OnClickCat9() {
        if (click_) {
            return;
        }
        click_ = true;
        TweenCat9();
    }
    // Cat9のTween処理
    void TweenCat9() {
        // 移動状態に応じてTweenの動きをかえる
        if (moveArray_[8]) {
            moveArray_[8] = false;
            positionCat9.PlayForward();
        }
        else {
            moveArray_[8] = true;
            positionCat9.PlayReverse();
        }
    }
    // -LastStart----------------------------------------------------------------
    public void LogoActive()
    {
        // Shows the logo hidden in Awake; nothing in this class hides it again.
        logoLast.SetActive(true);
    }
}
