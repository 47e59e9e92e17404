/*
 * Drives one card object: Awake spawns a sprite child from a prefab, and the setters then change
 * which sprite frame, depth and scale that child shows. Every setter uses the sprite made in
 * Awake, so SpriteCardRef must be assigned or they fail on a null sprite.
 */
using UnityEngine;

namespace Casino_BlackJack
{
  public class PlayingCard : MonoBehaviour
  {
    public Transform SpriteCardRef;

    private Transform myTransform;
    private CardData myData;
    private tk2dSprite mySprite;
    private int visibleCardId;

    void Awake()
    {
      myTransform = transform;
      if (SpriteCardRef)
      {
        Transform spriteCardTrans = Instantiate(SpriteCardRef, myTransform.position, Quaternion.identity) as Transform;
        spriteCardTrans.parent = myTransform;
        spriteCardTrans.name = SpriteCardRef.name;

        mySprite = spriteCardTrans.GetComponent<tk2dSprite>();
      }
    }

    public void SetCardData(CardData data)
    {
      myData = data;
      // The card's integer form is kept so SetVisible can restore it after hiding.
      visibleCardId = data.GetIntRepresentation();
      mySprite.SetSprite(visibleCardId);
    }

    public void SetVisible(bool visible)
    {
      // Hidden cards show sprite 0 instead of the card's own id.
      mySprite.SetSprite(visible? visibleCardId : 0);
    }

    public void SetOrder(int cardNum)
    {
      // Offset is relative to the current z and accumulates on repeated calls; for example,
      // cardNum 3 moves the sprite 0.3 lower in z.
      mySprite.transform.SetPosZ(mySprite.transform.position.z - cardNum * 0.1f);
    }

    public void SetScale(Vector3 scale)
    {
      mySprite.scale = scale;
    }
  }
}
