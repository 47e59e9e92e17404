/*
 * Builds the blackjack table's on-screen UI from prefab references and then shows or hides parts
 * of it in response to GameplayController events. Awake creates the bottom bar and the insurance
 * and free-chips dialogs as children, starting the dialogs inactive and routing their button
 * clicks back to this object. OnEnable subscribes to the controller events and OnDisable removes
 * them, so the toggles run only while this component is enabled. The button handlers pass the
 * player's choice to GameplayController or open the chip store, and they log insurance decisions
 * through the backend.
 */
using UnityEngine;
using Holoville.HOTween;

namespace Casino_BlackJack
{
  public class UserInterface : MonoBehaviour
  {
    public Transform BottomUIRef;
    public Transform InsuranceDialogRef;
    public Transform FreeChipsDialogRef;
    public Transform LabelDefaultRef;
    public Transform BalanceLabelRef;

    Transform myTransform;

    protected Transform insuranceDialogTransform;
    protected Transform freechipsDialogTransform;

    protected BalanceLabel balanceLabel;

    //
    //Encapsulated Gameobjects
    //
    protected Transform bottomUI;


    //
    //Unity Methods
    //
    void Awake()
    {
      myTransform = transform;
      if (BottomUIRef)
      {
        // The bar is placed at this object's position, offset by the position stored on the
        // prefab.
        bottomUI = Instantiate(BottomUIRef, myTransform.position + BottomUIRef.position, Quaternion.identity) as Transform;
        bottomUI.parent = myTransform;
        bottomUI.name = BottomUIRef.name;
      }

      // The field ends up holding whatever child is named BottomUI, replacing the instance just
      // assigned; ShowHideBottomElementsUI toggles that object.
      bottomUI = myTransform.FindChild("BottomUI");

      if (InsuranceDialogRef)
      {
        insuranceDialogTransform = Instantiate(InsuranceDialogRef) as Transform;
        insuranceDialogTransform.parent = myTransform;
        insuranceDialogTransform.name = InsuranceDialogRef.name;
        insuranceDialogTransform.gameObject.SetActive(false);
        // The prefab's stored position is reused as the local offset under this object, which
        // takes effect after the parenting above.
        insuranceDialogTransform.localPosition = InsuranceDialogRef.position;
        // Children 1 and 2 are expected to be tk2d UI buttons; their click messages are sent to
        // this object.
        insuranceDialogTransform.GetChild(1).GetComponent<tk2dUIItem>().sendMessageTarget = myTransform.gameObject;
        insuranceDialogTransform.GetChild(2).GetComponent<tk2dUIItem>().sendMessageTarget = myTransform.gameObject;
        // Child 2 is pinned to the lower-right corner of the scene's tk2dCamera screen camera,
        // offset by fixed pixel amounts.
        tk2dCameraAnchor anchor = insuranceDialogTransform.GetChild(2).GetComponent<tk2dCameraAnchor>();
        anchor.AnchorCamera = GameObject.FindObjectOfType<tk2dCamera>().ScreenCamera;
        anchor.AnchorOffsetPixels = new Vector2(-85f, 42f);
        anchor.AnchorPoint = tk2dBaseSprite.Anchor.LowerRight;
      }

      if (FreeChipsDialogRef)
      {
        freechipsDialogTransform = Instantiate(FreeChipsDialogRef) as Transform;
        freechipsDialogTransform.parent = myTransform;
        freechipsDialogTransform.name = FreeChipsDialogRef.name;
        freechipsDialogTransform.gameObject.SetActive(false);
        freechipsDialogTransform.localPosition = FreeChipsDialogRef.position;

        // The button is located by name; if it has no tk2dUIItem, one is added so that clicks
        // still reach PressFreeChipsViewAd.
        var targetButton = freechipsDialogTransform.FindChild("Btn_winfreechips");

        var targetButtonItem = targetButton.GetComponent<tk2dUIItem>();

        if (targetButtonItem == null)
          targetButtonItem = targetButton.gameObject.AddComponent<tk2dUIItem>();

        targetButtonItem.sendMessageTarget = myTransform.gameObject;
        targetButtonItem.SendMessageOnClickMethodName = "PressFreeChipsViewAd";
      }
    }


    void OnEnable()
    {
      // Instance is read directly here, so the controller must already exist when this component
      // is enabled.
      GameplayController.Instance.OnConfirmInsureEvent += ShowInsuringDialog;
      GameplayController.OnBustedOutEvent += ShowFreeChipsDialog;
      GameplayController.Instance.OnAdsCompleteEvent += ShowHideBottomElementsUI;
      

      // The busted-out signal also toggles the bottom bar: a true argument shows the free-chips
      // dialog and hides the bar together.
      GameplayController.OnBustedOutEvent += ShowHideBottomElementsUI;
    }


    void OnDisable()
    {
      // OnBustedOutEvent is static and outlives the controller; Instance may already be gone
      // during teardown.
      GameplayController.OnBustedOutEvent -= ShowFreeChipsDialog;
      GameplayController.OnBustedOutEvent -= ShowHideBottomElementsUI;
      if (GameplayController.Instance != null)
      {
        GameplayController.Instance.OnConfirmInsureEvent -= ShowInsuringDialog;
        GameplayController.Instance.OnAdsCompleteEvent -= ShowHideBottomElementsUI;

      }
    }


    //
    //User interface
    //
    public void InsureHand()
    {
      GameplayController.Instance.Insurance(false);
      BackendFactory.GetBackendInstance().LogEvent("Gameplay","Insurance.Accept",null);
    }


    public void IgnorInsureHand()
    {
      GameplayController.Instance.Insurance(true);
      BackendFactory.GetBackendInstance().LogEvent("Gameplay","Insurance.Reject",null);
    }


                                  /// <summary>
                                  /// This is the click target wired in Awake, and it opens the chip
                                  /// store dialog held by PersistentObjects.
                                  /// </summary>
                                  public void PressFreeChipsViewAd()
                                  {

                                    PersistentObjects.Instance.GetIAPDialog().OpenChipstore();
                                  }

    public void PressClossFreeChipsViewAd()
    {
      Debug.Log("PressClossFreeChipsViewAd");
      GameplayController.Instance.RefuseFreeChips();
    }

    void ShowInsuringDialog(bool isHide)
    {
      // A true argument hides the dialog.
      Vector3 targetScale = isHide? Vector3.zero : Vector3.one;
      // A zero duration applies the scale change at once, and the callbacks still handle
      // activation.
      HOTween.To(insuranceDialogTransform, 0f, 
        new TweenParms()
        .AutoKill(true)
        .Ease(EaseType.EaseInOutBack)
        .NewProp("localScale", targetScale)
        .OnStart(() =>
          {
            // When the dialog is shown, it starts from zero scale so that it grows in; it is
            // activated in either case so the tween can be seen.
            if(!isHide)
              insuranceDialogTransform.localScale = Vector3.zero;
            insuranceDialogTransform.gameObject.SetActive(true);
          })
        .OnComplete(() =>
          {
            // The dialog is deactivated only after it has finished shrinking.
            if(isHide)
              insuranceDialogTransform.gameObject.SetActive(false);
          })
        );
    }

    void ShowFreeChipsDialog(bool isShow)
    {

      // The flag has the opposite sense of ShowInsuringDialog, because here true shows the dialog.
      Vector3 targetScale = isShow? Vector3.one : Vector3.zero;
      HOTween.To(freechipsDialogTransform, 0.111111111f, 
                 new TweenParms()
                 .AutoKill(true)
                 .Ease(EaseType.EaseInOutBack)
                 .NewProp("localScale", targetScale)
                 .OnStart(() =>
                          {
                            if(isShow)
                              freechipsDialogTransform.localScale = Vector3.zero;
                            freechipsDialogTransform.gameObject.SetActive(true);
                          })
                 .OnComplete(() =>
                             {
                               if(!isShow)
                                 freechipsDialogTransform.gameObject.SetActive(false);
                             })
                 );
    }


    void ShowHideBottomElementsUI(bool hide)
    {
      // The flag is inverted because true means hide.
      bottomUI.gameObject.SetActive(!hide);
    }

  }
}
