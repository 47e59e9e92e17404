/*
 * Creates five 3D card views under a root object when the component wakes, then drives their look
 * for a five-card hand by placement index. Init picks the card-back sprite and resets every card's
 * position and flags. SetSprite, RevealCard and SetSpriteBack change what a card shows. Holding is
 * routed through HoldCardEvent, which decides the new held state. returnCardButtons links each
 * card's button to HoldCard and its two high/low buttons to an action the caller supplies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class CardViewController : MonoBehaviour
{
    [Header("------------- Prefab Instantiation -------------------")]
    public Transform CardRoot;
    public GameObject Card3DPrefab;
    public Vector2 CardStepPosition;

    [Header("-------------- Card Sprite References ---------------")]
    public List<Sprite> cardSprites;
    public List<Sprite> goldCardSprites;
    public Transform canvasTransform;

    [Header("-------------- Ingame Card References -------------- ")]
    public CardView[] cardsInGame;
    protected GameObject[] cardSpritesGO;
    protected Transform[] cardSpritesTransforms;
    protected DeckData currentGameDeck;

    public BoolDelegateW HoldCardEvent;

    private Sprite spriteBack;//back of the card sprite

    [HideInInspector]
    public float flipTime = 0.25f;//time it takes a card to flip

    void Awake()
    {
        // The hand size is fixed at five here and in returnCardButtons. SetInitState casts every
        // entry to CardView3D, so the prefab's CardView component has to be a CardView3D.
        cardsInGame = new CardView[5];
        for(int i=0;i<5;i++)
        {
            GameObject card = Instantiate(Card3DPrefab);
            cardsInGame[i] = card.GetComponent<CardView>();            
            card.transform.parent = CardRoot;            
        }
    }
    
    public void SetCardData(DeckData deck)
    {
        currentGameDeck = deck;        
    }

    public void Init(bool isNoPattern = false)
    {
        // The back sprite is matched by name in cardSprites, and Find yields null when no name
        // matches. For example, isNoPattern true looks for "CardBack_nopattern".
        spriteBack = cardSprites.Find((a) => a.name == (isNoPattern? "CardBack_nopattern": "CardBack"));
        SetInitState();//set cards to default state and position
    }

    public void Clear()
    {
        foreach (GameObject go in cardSpritesGO)
            Destroy(go);
        // The arrays are cleared only after the asset unload started in ClearWait finishes, one or
        // more frames after the Destroy calls.
        StartCoroutine(ClearWait());
    }

    IEnumerator ClearWait()
    {
        yield return Resources.UnloadUnusedAssets();
        cardSpritesTransforms = null;
        cardSpritesGO = null;
    }

    //return a card sprite given a card
    public Sprite ReturnSprite(CardData card)
    {
        // Sprite asset names must equal the card's ID. Golden cards are looked up only in
        // goldCardSprites, and the others only in cardSprites.
        return card.IsGoldenCard ? goldCardSprites.Find((a) => a.name == card.GetCardID()) :
                                  cardSprites.Find((a) => a.name == card.GetCardID());
    }
    //set a card's sprite
    public void SetSprite(int cardIndex, Sprite sprite)
    {
        cardsInGame[cardIndex].SetSprite(sprite, spriteBack);
        // Recording the slot on the view keeps later index-based calls, such as HoldCard, pointing
        // at the same card.
        cardsInGame[cardIndex].PlacementIndex = cardIndex;
        VideoPokerSoundController.Instance.PlaySound("cardflip");
    }
    //set all cards to their default state and position
    public void SetInitState()
    {
        int i = 0;
        foreach (CardView cs in cardsInGame)
        {
            CardView3D c = (CardView3D)cs;
            // Cards are laid out in a row from the prefab's own local position. For example, with
            // a prefab x of 0 and a CardStepPosition.x of 2, the cards sit at x 0, 2, 4, 6 and 8,
            // all at the prefab's y.
            c.transform.SetLocalPosition2D(new Vector2(Card3DPrefab.transform.localPosition.x + CardStepPosition.x * i, Card3DPrefab.transform.localPosition.y));
            i++;
            c.SetInitPos();
            c.FlipAnimTime = flipTime;
            cs.ShowCardAlpha(spriteBack, 1);
            cs.SetSprite(spriteBack, spriteBack);
            cs.SetHeld(false);
            c.SetWild(false);
            c.SetAcesOrEights(false);
        }
    }

    public void ResetHeldText(int cardIndex)
    {
        cardsInGame[cardIndex].SetHeld(false);
    }

    public void SetSpriteBack(int cardIndex)
    {
        cardsInGame[cardIndex].HideCard();
    }

    public void RevealCard(int cardIndex, Sprite sprite)
    {
        cardsInGame[cardIndex].ShowCardAlpha(sprite, 0.5f);
    }

    public void HoldCard(int placementIndex)
    {
        Debug.Log("hold card" + placementIndex);
        bool status;
        // HoldCardEvent must be assigned before any card is clicked. It reports the resulting held
        // state through the out parameter, and the view then mirrors that state.
        HoldCardEvent(placementIndex, out status);
        cardsInGame[placementIndex].SetHeld(status);
    }

    public void Show3xBonus(int placementIndex)
    {
        cardsInGame[placementIndex].SetThripleComboBonus(true);
    }

    public void ShowWild(int placementIndex)
    {
        CardView3D d = cardsInGame[placementIndex] as CardView3D;
        d.SetWild(true);
    }

    public void ShowAcesOrEights(int placementIndex)
    {
        CardView3D d = cardsInGame[placementIndex] as CardView3D;
        d.SetAcesOrEights(true);
    }

    public void ShowWinningAmountText(int placementIndex, int amount, string text = "")
    {
        // An amount of -1 shows the given text. Any other amount shows the high/low elements with
        // an empty win text, and the number itself is not displayed.
        if (amount != -1)
        {
            cardsInGame[placementIndex].ShowHighLow(true);
            cardsInGame[placementIndex].ShowWinAmount(-1, string.Empty);
        }
        else
            cardsInGame[placementIndex].ShowWinAmount(-1, text);
    }

    public void ShowOnlyWinningAmount(int placementIndex, int amount)
    {
        cardsInGame[placementIndex].ShowWinAmount(-1, string.Empty);
    }

    public void HideWinningElements(int placementIndex)
    {
        cardsInGame[placementIndex].ShowHighLow(false);
        cardsInGame[placementIndex].HideWinAmount();
    }

    public Button[] returnCardButtons(Action<bool> highlowAction)
    {
        Button[] arr = new Button[5];
        for(int i=0;i<5;i++)
        {
            // The copy gives each listener its own index. Capturing i directly would make every
            // listener see the final loop value, 5.
            int _i = i;
            arr[i] = cardsInGame[i].gameObject.GetComponent<Button>();
            arr[i].onClick.AddListener(() =>
            {
                HoldCard(_i);
            });
            // The first high/low button reports false and the second reports true.
            cardsInGame[i]._highLowText[0].GetComponent<Button>().onClick.AddListener(() =>
            {
                highlowAction(false);
            });
            cardsInGame[i]._highLowText[1].GetComponent<Button>().onClick.AddListener(() =>
            {
                highlowAction(true);
            });
        }

        return arr;
    }
}
