/*
 * Shows the saved game history one page at a time. ExecuteQuery rebuilds the list on each change.
 * It destroys the previous rows, reads the total count and one page from SqliteManager ordered by
 * createDate, and clones the hidden template row for each record. It then updates the page label
 * and the buttons. The page and sort toggles and the clear action all end by calling it again.
 */
using HistoryModule;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HistoryManager : MonoBehaviour {

	public RectTransform content;
	public GameObject emptyRecordView;
	public HistoryView model;
	public Toggle latest;
	public Button previous;
	public Button next;
	public Text pageStatus;
	/// <summary>
	/// Page count from the last query, used by OnNextPage to stop at the last page.
	/// </summary>
	private int numOfPage;
	public MsgDialog confirmDialog;

	private List<HistoryView> rows = new List<HistoryView>();

	private int page = 1;

	public int recordSize = 30;


	// Use this for initialization
	void Start () {
		ExecuteQuery();
	}

	void ExecuteQuery()
	{
		foreach (HistoryView item in rows)
		{			
			// Old rows are destroyed before new ones are cloned, so pages never pile up in the
			// list.
			Destroy (item.gameObject);
		}
		rows.Clear();
		int totalRecord = SqliteManager.instance.GetCount<HistoryData>();
		if (totalRecord == 0) {
			content.gameObject.SetActive(false);
			emptyRecordView.SetActive(true);
		}else{
			string orderByType = "ASC";
			if (latest.isOn) {
				orderByType = "DESC";
			}
			List<HistoryData> histories = SqliteManager.instance.GetData<HistoryData>(page, recordSize, "createDate", orderByType);
			foreach (HistoryData item in histories) {
				// Clones share the template's parent. The template itself is then hidden so it
				// never shows as a row.
				GameObject go = Instantiate (model.gameObject, model.gameObject.transform.parent) as GameObject;
				HistoryView view = go.GetComponent<HistoryView>();
				view.SetData (item);
				go.SetActive (true);
				rows.Add(view);
			}
			model.gameObject.SetActive (false);
			content.gameObject.SetActive(true);
			emptyRecordView.SetActive(false);
		}

		// Height is 110 per row, capped at one page: 45 records with a recordSize of 30 give 3300.
		content.sizeDelta = new Vector2(content.sizeDelta.x, 110 * (totalRecord > recordSize ? (recordSize) : totalRecord));

		if(totalRecord > 0)
		{
			// Ceiling division: 65 records at 30 per page give 2 full pages plus a remainder of 5,
			// so 3 pages.
			numOfPage = totalRecord/recordSize;
			numOfPage = numOfPage + (totalRecord % recordSize != 0 ? 1 : 0);
			pageStatus.text = page + "/" + numOfPage;

			previous.interactable = true;
			next.interactable = true;
			// On a single page, both buttons end up disabled.
			if(page == 1)
				previous.interactable = false;
			if(page == numOfPage)
				next.interactable = false;

		} else {
			pageStatus.text = "0/0";
			previous.interactable = false;
			next.interactable = false;
		}

	}

	public void OnLatestToggleChange( bool value )
	{
		ExecuteQuery ();
	}

	public void OnNextPage()
	{
		if (page < numOfPage) {
			page++;
			ExecuteQuery();
		}
	}

	public void OnPreviousPage()
	{
		if (page > 1) {
			page--;
			ExecuteQuery();
		}
	}

	public void OnClear()
	{
		confirmDialog.Show(LanguageManager.instance.GetStringByKey("delete_history_confirm"), LanguageManager.instance.GetStringByKey("message"), (result)=>
			{
				// Runs only when the dialog reports confirmation. The list is then queried again
				// and falls into the empty view.
				if(result)
				{
					SqliteManager.instance.DeleteAllHistory();
					ExecuteQuery();
				}
			}
		);
	}

}
