/*
 * Cycles a Text through four loading strings, one step every 0.4 seconds. Each enable restarts the
 * cycle from the first string, and it stops when the object is disabled or StopEffect is called.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LoadingEffect : MonoBehaviour
{
	public Text text;

	int ind = 0;
	string[] state = new string[] {
		"Loading",
		"Loading.",
		"Loading..",
		"Loading...",
	};
	
	void OnEnable()
	{
		ind = 0;
		StartCoroutine(_Loading());
	}
		
	void OnDisable()
	{
		StopAllCoroutines();
	}
	
	IEnumerator _Loading()
	{
		while (true) {
			yield return new WaitForSeconds(0.4f);
			text.text = state[ind ++];
			// Wraps ind back to the first string after the fourth.
			if (ind >= state.Length) {
				ind = 0;
			}
		}
	}
	
	public void StopEffect()
	{
		StopAllCoroutines();
	}
}
