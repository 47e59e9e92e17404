/*
 * Logs each local ad impression, and on close notifies gameplay listeners, then removes itself.
 */
using UnityEngine;
using Casino_BlackJack;

public class LocalAdController: MonoBehaviour{
  void CloseAd(){
    // The delegate is null-checked because invoking it without subscribers would throw.
    if (GameplayController.Instance.OnAdsCompleteEvent != null)
      GameplayController.Instance.OnAdsCompleteEvent(true);

    Destroy(gameObject);
  }

  private void Start(){
    BackendFactory.GetBackendInstance().LogEvent("gameplay","localAdShown",null);
  }
}
