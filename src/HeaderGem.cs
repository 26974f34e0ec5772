using UnityEngine;

public class HeaderGem : SingletonMonoBehaviour<HeaderGem>
{
    public UILabel gem;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// 所持ジェムの設定.
    /// </summary>
    public void UpdateGem()
    {
        // Shows displayGem rather than the raw gem count.
        gem.text = UserData.Instance.displayGem.ToString();
    }
}
