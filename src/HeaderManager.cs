/*
 * Fills the header coin and gem labels once when the scene starts, through their singleton
 * instances.
 */
using UnityEngine;

public class HeaderManager : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        SingletonMonoBehaviour<HeaderCoin>.Instance.UpdateCoin();
        SingletonMonoBehaviour<HeaderGem>.Instance.UpdateGem();
    }
}
