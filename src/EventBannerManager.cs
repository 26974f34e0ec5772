/*
 * Shows a top or bottom banner only while the cat-sale event is running, and opens the cat-sale
 * dialog on click. Start reads the event state once into isEvent_, and every handler checks that
 * cached flag, so an event that begins or ends later is not reflected until this object starts
 * again.
 */
using UnityEngine;


public class EventBannerManager : MonoBehaviour 
{
    [SerializeField] GameObject BannerTop = null;
    [SerializeField] GameObject BannerBottom = null;

    private bool isEvent_ = false;

    void Start() 
    {
        isEvent_ = GameData.Instance.eventData.IsEvent(TypeEvent.CatSale.ToIndex());

        if (!isEvent_)
        {
            BannerTop.SetActive(false);
            BannerBottom.SetActive(false);
        }
        else 
        {
            // During the event the top banner is the first one shown; OnBannerTop and
            // OnBannerBottom then swap which one is visible.
            BannerTop.SetActive(true);
            BannerBottom.SetActive(false);
        }
    }

    void Update() { }

    public void OnBannerTop()
    {
        if (!isEvent_)
            return;

        BannerTop.SetActive(true);
        BannerBottom.SetActive(false);
    }
    public void OnBannerBottom()
    {
        if (!isEvent_)
            return;

        BannerTop.SetActive(false);
        BannerBottom.SetActive(true);
    }

    public void OnClick()
    {
        if (!isEvent_)
            return;

        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.ShowCatSaleDialog(null);
    }
}
