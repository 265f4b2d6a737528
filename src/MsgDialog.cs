/*
 * A single yes/no message box. Show stores the callback, fills in the texts and activates the box.
 * OnYes and OnNo pass true or false to the callback, if one was given, and then hide the box.
 */
using UnityEngine;
using UnityEngine.UI;

public class MsgDialog : MonoSingleton<MsgDialog>
{
	public Text title;
	public Text content;
	private System.Action<bool> _callback;

	void Start() {

	}

	public void OnYes() {

		if (_callback != null) {

			_callback(true);
		}

		gameObject.SetActive (false);
	}

	public void OnNo() {

		if (_callback != null) {

			_callback(false);
		}

		gameObject.SetActive (false);
	}

	public void Show(string msg, string title = "", System.Action<bool> callback = null) {

		// Replaces any earlier callback, so only the most recent Show gets an answer.
		_callback = callback;

		this.title.text = title;
		content.text = msg;
		gameObject.SetActive (true);
	}
}
