/*
 * Moves a whole element vertically to top while a banner is shown. It registers and unregisters
 * with AdManager's list in the same way as AdmobAffectedContent.
 */
using UnityEngine;

public class AdmobAffectedObject : MonoBehaviour, IBannerShow {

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

	public void OnBannerShow()
	{
		if (rect != null) {

			// Setting anchoredPosition.y shifts the entire rect, which keeps its size.
			rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, top);
			
		} else {

			transform.localPosition = new Vector3(transform.localPosition.x, top, transform.localPosition.z);
		}
	}
}
