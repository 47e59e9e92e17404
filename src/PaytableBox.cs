/*
 * Fills one paytable entry: at start it places the set's first symbol under the child named
 * Symbol, and each time it is enabled it hides banner ads and writes the pay per count into labels
 * named like 3xText; disabling shows banners again.
 */
using UnityEngine;
using System.Collections.Generic;

public class PaytableBox : MonoBehaviour {
	
	public int setIndex;

	// Use this for initialization
	void Start () {
                GameObject symbol = (GameObject)Instantiate(Slot.Instance.symbolPrefabs[Slot.Instance.symbolSets[setIndex].symbols[0]]);
		symbol.transform.parent = transform.Find("Symbol").transform;
		symbol.transform.localPosition = new Vector3(0,0,0);
		symbol.transform.localScale = symbol.transform.parent.localScale;
		
		// for good measure, force it into the menu sorting layer
		string su = GetComponent<MeshRenderer>().sortingLayerName;
		// The symbol takes this box's sorting layer so it draws with the menu.
		symbol.GetComponent<MeshRenderer> ().sortingLayerName = su;
	}

	private void OnDisable() 
	{
		AdManager.Instance.ShowBannerAds();
	}

	private void OnEnable() {
		AdManager.Instance.HideBannerAds();
		
		List<int> pays = Slot.Instance.setPays[setIndex].pays;
		// Counts run from pays.Count down to 1; pays[2] = 5 at 100 per line shows 3X 500 on
		// 3xText.
		for(int c = pays.Count; c > 0; c--) {
			Transform textT = transform.Find(c.ToString() + "xText");
			GameObject textObj = null;
			if(textT != null) {
				textObj = textT.gameObject;
			}
			TextMesh text = null;
			if(textObj != null) {
				text = textObj.GetComponent<TextMesh>();
			}
			if(textObj != null && text != null) {
				if(pays[c - 1] > 0) {
					int amount = pays[c-1]*Slot.Instance.refs.credits.betPerLine;
					if(Slot.Instance.symbolSets[setIndex].typeofSet == SetsType.winline) {
						text.text = c.ToString() + "X " + amount.ToString("N0");
					} else if(Slot.Instance.symbolSets[setIndex].typeofSet == SetsType.scatter) {
						text.text = c.ToString() + "X " + amount.ToString("N0");
					}
					textObj.SetActive(true);
				} else {
					textObj.SetActive(false);
				}
			} else if(pays[c-1] > 0) {
				// A missing label is reported only when its pay is positive.
				Debug.LogError("PaytableBox: Set "+setIndex.ToString()+" missing text field for x"+c);
			}
		}
	}
}
