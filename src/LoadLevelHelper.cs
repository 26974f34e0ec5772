/*
 * Keeps a stack of scene names as a back history. PushLevel saves the current scene and then loads
 * another. PopLevel goes back by a count or to a named scene.
 */
using UnityEngine;
using System.Collections.Generic;

public static class LoadLevelHelper {
    static Stack<string> stack = new Stack<string>();

    // 現在のシーンを保存してから切替える
    public static void PushLevel(string levelName) {
        stack.Push(Application.loadedLevelName);
        Application.LoadLevel(levelName);
    }
    // PushLevel で保存してあるラベルに移動
    public static void PopLevel(int count = 1) {
        // Asking for more steps than are saved does nothing.
        if (stack.Count < count) return;
    
        string levelName;
        // A count of 0 reloads the current scene and leaves the stack as it is.
        if (count == 0)
            levelName = Application.loadedLevelName;
        else {
            // For example, with A, B, C saved (C on top) and count 2, C is dropped and B is popped
            // and loaded.
            for (; count > 1; --count) stack.Pop();
            levelName = stack.Pop();
        }
        Application.LoadLevel(levelName);
    }
    // 指定したシーンまで戻る (通過点をすべて破棄)
    public static void PopLevel(string levelName) {
        // An unknown name returns early, so the history is not emptied. Otherwise the named entry
        // itself is popped along with everything above it.
        if (stack.Contains(levelName) == false) return;

        while (stack.Count > 0) {
            if (stack.Pop() == levelName) {
                Application.LoadLevel(levelName);
                break;
            }
        }
    }
    // 消去
    public static void Clear() {
        stack.Clear();
    }
}
