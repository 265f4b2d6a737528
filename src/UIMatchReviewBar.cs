/*
 * Bar shown after a match. Start picks between the review/next buttons and the play button based
 * on whether the game is in review mode. On macOS player or editor, Show and Hide just toggle the
 * bar. On other platforms, willShow sets a target, Update slides the bar toward it, and Hide waits
 * for the slide before deactivating.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UIMatchReviewBar : MonoBehaviour
{
	public Text reviewText;
	public RectTransform rect;
	public AudioSource dialogAppear;
	public bool willShow;
	public RectTransform bottomBar;

	public Button reviewButton;
	public Button nextButton;
	public Button playButton;
	public Text playButtonText;

	#region monobehavior functions

	void Start()
	{
		if (ChessOnline.instance.chessMode == ChessMode.Review)
		{
			reviewButton.gameObject.SetActive(false);
			nextButton.gameObject.SetActive(false);
			playButton.gameObject.SetActive(true);
			playButtonText.text = MonoSingleton<LanguageManager>.instance.GetStringByKey("play");
			
		} else {
			
			reviewButton.gameObject.SetActive(true);
			nextButton.gameObject.SetActive(true);
			playButton.gameObject.SetActive(false);
		}
	}

	#endregion

	#region public functions

	public void Show()
	{
		if (Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor) {

			gameObject.SetActive(true);

		} else {

			// Resets the bar to 0 so it slides up from there.
			rect.anchoredPosition = new Vector2(0, 0);

			reviewText.text = MonoSingleton<LanguageManager>.instance.GetStringByKey("review");
			willShow = true;
			gameObject.SetActive(true);
			dialogAppear.Play();
		}
	}

	public void Hide()
	{
		if (Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor) {

			gameObject.SetActive(false);

		} else {

			willShow = false;
			StartCoroutine(_WaitToDisable());
		}
	}
	
	IEnumerator _WaitToDisable()
	{
		// The 0.5-second wait lets Update slide the bar back toward 0 before it is deactivated.
		yield return new WaitForSeconds(0.5f);
		gameObject.SetActive(false);
	}
	
	#endregion
	
	#region monobehavior update functions

	void Update()
	{
		if (Application.platform != RuntimePlatform.OSXPlayer && Application.platform != RuntimePlatform.OSXEditor) {

			// The bar sits 144 units above the bottom bar. For example, with bottomBar at y 100
			// the target is 244, and t = 8 × deltaTime closes about 13% of the gap per frame at 60
			// fps.
			var f = Mathf.Lerp(rect.anchoredPosition.y, willShow ? bottomBar.anchoredPosition.y + 144 : 0, Time.deltaTime * 8);
			rect.anchoredPosition = new Vector2(0, f);
		}
	}

	#endregion

	#region event functions

	public void OnPreviewMatch()
	{
		reviewText.text = MonoSingleton<LanguageManager>.instance.GetStringByKey("in_review");
		BoardManager.instance.ReviewMatch();
	}
	
	public void OnNextMatch()
	{
		// Ignored while a piece is still moving.
		if (ChessOnline.instance.isChessMoving) {
			
			return;
		}

		MonoSingleton<UIManager>.instance.NewGame();
		Hide();
	}

	public void OnPlayButton() {

		// While reviewing is paused, pressing the button resumes it and shows "pause". Otherwise
		// it pauses and shows "play".
		var isPause = BoardManager.instance.IsPauseReviewing;
		if (isPause) {

			playButtonText.text = MonoSingleton<LanguageManager>.instance.GetStringByKey("pause");

		} else {

			playButtonText.text = MonoSingleton<LanguageManager>.instance.GetStringByKey("play");
		}

		BoardManager.instance.IsPauseReviewing = !isPause;
	}

	#endregion
}
