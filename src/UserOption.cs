/*
 * Groups the player's option toggles: BGM and SE read and write TinyAudio's per-type enable state
 * directly, so this object stores neither, while the local notification flag lives only in this
 * object's field.
 */
using UnityEngine;

public class UserOption{

    private bool localnortificationStatus_;

    public UserOption(){}

    //　背景音オプション

    public bool enableBGM{
        get{
            return TinyAudio.GetEnable( TinyAudio.Type.BGM );
        }set{
            TinyAudio.SetEnable( TinyAudio.Type.BGM, value );
        }
    }

    //　効果音オプション_

    public bool enableSE {
        get{ 
            return TinyAudio.GetEnable( TinyAudio.Type.SE );
        }set{
            TinyAudio.SetEnable( TinyAudio.Type.SE, value );
        }
    }

    //　ローカル通知 

    public bool enableLocalNotification {
        get {
            return localnortificationStatus_;
        } 
        set {
            localnortificationStatus_ = value;
        }
    }
}
