using UnityEngine;

/// <summary>
/// The header's unread-post badge: shows the number, and hides the badge while nothing is unread.
/// </summary>
public class PostNoticeCount : MonoBehaviour
{
    public UILabel label;
    public GameObject badge;

    private int value_;

    public int value
    {
        get { return value_; }
        set
        {
            value_ = value;
            label.text = value_.ToString();
            badge.SetActive(value_ > 0);
        }
    }
}
