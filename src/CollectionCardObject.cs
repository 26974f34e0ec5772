/*
 * Drives one slot in the card collection page. SetCardId turns a page number and this slot's
 * offset into a card id. Show then reads the master card and the user's owned cards to hide the
 * slot, show a locked back, or show the open card. LoadCardObject picks the matching texture entry
 * from the controller, and Update polls it each frame until loading ends, then shows the texture.
 * A click plays a sound, clears the new mark and opens the detail view through the manager.
 */
using UnityEngine;
public class CollectionCardObject : MonoBehaviour
{
    [SerializeField]
    AudioClip SEKettei;

    [SerializeField]
    UILabel mNameLabel;

    [SerializeField]
    UILabel mNumberLabel;

    [SerializeField]
    GameObject mNewObject;

    [SerializeField]
    GameObject mHatenaObject;

    [SerializeField]
    UISprite mBackgroundSprite;

    [SerializeField]
    UITexture mCharacterTexture;

    [SerializeField]
    CollectionManager collectionManager;

    [SerializeField]
    CollectionController collectionController;

    /// <summary>
    /// Position of this slot within a page; added to the page's base id in SetCardId.
    /// </summary>
    [SerializeField]
    int mCardAryOfsNo;


    int mCardId;

    CollectionController.LoadTextureData loadTexData;

    void Start()
    {}

    void Update()
    {
        this.OnUpdate_LoadTexture();
    }

    /// <summary>
    /// Does nothing until LoadCardObject has picked an entry, and waits while that entry's
    /// isProsess flag is still true.
    /// </summary>
    void OnUpdate_LoadTexture()
    {
        if (loadTexData == null)
            return;

        if (loadTexData.isProsess == true)
            return;

        //テクスチャOK！
        mCharacterTexture.mainTexture = loadTexData.texture;
        mCharacterTexture.enabled = true;

        // Clearing the entry stops the texture from being assigned again on every later frame.
        loadTexData = null;
    }


    public void SetCardId(int pageNo)
    {
        // Nine slots per page, so page 2 with offset 3 gives (2 - 1) * 9 + 3 = 12.
        int cardId = (pageNo - 1) * 9 + mCardAryOfsNo;
        this.mCardId = cardId;
    }

    public void Show()
    {
        // The texture stays hidden until the polled load in OnUpdate_LoadTexture finishes.
        mCharacterTexture.enabled = false;

        // A missing master entry hides the whole slot through NullCardObject.
        MasterCard.Detail masterCard = MasterData.card[this.mCardId];

        if (masterCard == null)
        {
            this.NullCardObject();
        }
        else
        {
            mNameLabel.text = masterCard.name;
            mNumberLabel.text = "No." + masterCard.id;

            bool isOpen = false;
            // Linear scan: the card counts as owned when any entry in the user's list has the same
            // id.
            for (int i = 0; i < UserData.Instance.cardList.Count; i++)
            {
                if (masterCard.id != UserData.Instance.cardList[i].id)
                    continue;

                isOpen = true;
                break;
            }

            if (isOpen == true)
                this.OpenCardObject();
            else
                this.CloseCardObject();
        }
    }

    void OpenCardObject()
    {
        this.GetComponent<UISprite>().spriteName = "pictureBook_card_board0";
        this.GetComponent<UIButton>().normalSprite = "pictureBook_card_board0";
        // Only owned cards take clicks; CloseCardObject turns the collider off again.
        this.GetComponent<BoxCollider>().enabled = true;

        this.gameObject.SetActive(true);
        mHatenaObject.SetActive(false);
        mNameLabel.gameObject.SetActive(true);
        mNumberLabel.gameObject.SetActive(true);
        mCharacterTexture.gameObject.SetActive(true);

        //NewカードならNewラベル表示
        if (UserCard.Instance.IsNew(this.mCardId) == true)
        {
            mNewObject.SetActive(true);
        }
        else
        {
            mNewObject.SetActive(false);
        }
    }

    void CloseCardObject()
    {
        this.GetComponent<UISprite>().spriteName = "pictureBook_card_board1";
        this.GetComponent<UIButton>().normalSprite = "pictureBook_card_board1";
        this.GetComponent<BoxCollider>().enabled = false;

        mHatenaObject.SetActive(true);
        mNameLabel.gameObject.SetActive(false);
        mNumberLabel.gameObject.SetActive(false);
        mCharacterTexture.gameObject.SetActive(false);
        mNewObject.SetActive(false);

        // Reactivated here as well, because NullCardObject may have deactivated this slot for an
        // earlier card id.
        this.gameObject.SetActive(true);
    }

    void NullCardObject()
    {
        this.gameObject.SetActive(false);
    }

    public void Update_BackGround()
    {
        MasterCard.Detail masterCard = MasterData.card[this.mCardId];

        if (masterCard == null)
        {
            mBackgroundSprite.enabled = false;
        }
        else
        {
            // Area values not listed here leave the sprite as it was before.
            switch (masterCard.area)
            {
                case TypeArea.Castle:
                    mBackgroundSprite.spriteName = "pictureBook_card_bg_castle";
                    mBackgroundSprite.enabled = true;
                    break;
                case TypeArea.City:
                    mBackgroundSprite.spriteName = "pictureBook_card_bg_city";
                    mBackgroundSprite.enabled = true;
                    break;
                case TypeArea.Factory:
                    mBackgroundSprite.spriteName = "pictureBook_card_bg_factory";
                    mBackgroundSprite.enabled = true;
                    break;
                case TypeArea.IceCave:
                    mBackgroundSprite.spriteName = "pictureBook_card_bg_iceCave";
                    mBackgroundSprite.enabled = true;
                    break;
                case TypeArea.Island:
                    mBackgroundSprite.spriteName = "pictureBook_card_bg_island";
                    mBackgroundSprite.enabled = true;
                    break;
                case TypeArea.Unknown:
                    mBackgroundSprite.enabled = false;
                    break;
            }
        }
    }

    public void OnClick_CardObject()
    {
        TinyAudio.PlaySE(SEKettei);

        //Newラベルを消す
        mNewObject.SetActive(false);

        //NEWリストからカードIDを消去する
        if (UserCard.Instance.IsNew(this.mCardId) == true)
        {
            //NEWで開かれたカードならNEWカード的に扱いたいので記憶させておく
            CollectionManager.Instance().isNewCardOpen = true;
            // The flag is set before removal, since IsNew no longer reports true once the id is
            // removed.
            UserCard.Instance.Remove(this.mCardId);
        }

        collectionManager.Open_CollecionDetail(this.mCardId);
    }

    public void LoadCardObject()
    {
        // Reset first so a load still pending for an earlier card cannot land here; with no
        // matching entry the texture stays disabled.
        this.loadTexData = null;
        mCharacterTexture.enabled = false;

        for (int i = 0; i < collectionController.charaTextureData.Count; i++)
        {
            if (collectionController.charaTextureData[i].cardId != this.mCardId)
                continue;

            //カードID一致したので打ち切り
            this.loadTexData = collectionController.charaTextureData[i];
            break;
        }
    }

}
