using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A short message over the board. This object stays active; the Text's object is shown and hidden.
/// </summary>
public class MsgText : MonoSingleton<MsgText>
{
	public Text text;

	/// <summary>
	/// A new Show replaces the message and restarts the time.
	/// </summary>
	public void Show(string msg, float seconds)
	{
		StopAllCoroutines();
		text.text = msg;
		text.gameObject.SetActive(true);
		StartCoroutine(_Hide(seconds));
	}

	IEnumerator _Hide(float seconds)
	{
		yield return new WaitForSeconds(seconds);
		text.gameObject.SetActive(false);
	}
}
