/*
 * Pops a dialog in and out. On enable, the scale and the background alpha start at zero. Each
 * frame, Update eases both toward dest. WillDisable sets dest to zero and hides the parent once
 * the shrink is nearly done.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class DialogEffect : MonoBehaviour
{
	[HideInInspector]
	public Image bg;
	
	float dest = 1;
	
	void OnEnable()
	{
		if (bg == null)
		{
			bg = GetComponent<Image>();
		}

		transform.localScale = Vector3.zero;
		bg.color = new Color(bg.color.r, bg.color.g, bg.color.b, 0);
		dest = 1;
	}
	
	public void WillDisable()
	{
		dest = 0;
		StartCoroutine(_WaitToExit());
	}
	
	IEnumerator _WaitToExit()
	{
		// Lerp only approaches zero and never reaches it, so the wait uses a 0.1 threshold.
		yield return new WaitUntil(() => transform.localScale.x <= 0.1f );
		// The parent is deactivated, so the whole dialog hides, not just this panel.
		transform.gameObject.transform.parent.gameObject.SetActive(false);
	}
	
	void Update()
	{
		// With t = 10 × deltaTime, the scale closes about a sixth of the remaining gap per frame
		// at 60 fps.
		var f = Mathf.Lerp(transform.localScale.x, dest, 10 * Time.deltaTime);
		transform.localScale = new Vector3(f, f, 1);
		bg.color = new Color(bg.color.r, bg.color.g, bg.color.b, f);
	}
}
