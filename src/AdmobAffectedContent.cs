/*
 * Moves a UI element's bottom edge to the value of top while a banner is shown. Start registers
 * the element in AdManager's list and applies the change at once if the banner is already loaded.
 * OnDestroy removes it from that list.
 */
using UnityEngine;

public class AdmobAffectedContent : MonoBehaviour, IBannerShow {

	public float top;
	private RectTransform rect;

	void Start() {

		rect = GetComponent<RectTransform>();
		
		MonoSingleton<AdManager>.instance.admobAffectedObjected.Add(this);
		
		if (MonoSingleton<AdManager>.instance.admob.isBannerLoaded) {
			
			OnBannerShow();
		}
	}

	void OnDestroy() {

		MonoSingleton<AdManager>.instance.admobAffectedObjected.Remove(this);
	}

	public void OnBannerShow() {

		if (rect != null) {

			// Only offsetMin.y changes, so the bottom edge moves and the top edge stays put.
			// Objects without a RectTransform get their local y set instead.
			rect.offsetMin = new Vector2(rect.offsetMin.x, top);
			
		} else {

			transform.localPosition = new Vector3(transform.localPosition.x, top, transform.localPosition.z);
		}
	}
}
