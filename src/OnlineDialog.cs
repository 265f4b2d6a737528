/*
 * Runs the online menu: its buttons send CommonMessage requests over the websocket, and replies
 * come back through OnHandleMessage. Creating a room takes two steps. A flag 1 request returns
 * data, that data is sent back as a flag 3 join request, and a RequestFlag 3 result either shows
 * an error or loads the game scene. The openSession/loadingSession pair keeps replies that arrive
 * after the dialog was closed or reopened from acting on it.
 */
using UnityEngine;
using ZaldeTro;
using System;

public class OnlineDialog : AbstractHandler
{
	public GameObject loading;
	public MsgDialog msgDialog;

	/// <summary>
	/// openSession gets a new value on every enable and disable. loadingSession records which
	/// opening sent the pending request.
	/// </summary>
	private Guid openSession;
	private Guid loadingSession;

	void OnEnable() {

		loading.SetActive (false);
		openSession = System.Guid.NewGuid ();

	}

	void OnDisable() {

		// Changing the guid on close makes every in-flight reply fail the session check.
		openSession = System.Guid.NewGuid (); 
	}

	public override void OnHandleMessage(BaseMessage msg) {

		if (msg is CommonResultMessage) {

			HandleCommonMessage((CommonResultMessage)msg);

		} else if (msg is CommonResultExMessage) {

			HandleCommonExMessage((CommonResultExMessage)msg);

		} else if (msg is QuickJoinResultMessage) {

			HandleQuickJoinMessage((QuickJoinResultMessage)msg);
		}
	}

	public void OnPlayRandomButton()
	{
		loading.SetActive (true);
		// Ties the request about to be sent to the current opening of the dialog.
		loadingSession = openSession;

		CommonMessage cm = new CommonMessage ();
		cm.flag = 6;

		Websocket.instance.Send (cm);
	}

	public void OnCreateRoomButton() {

		loading.SetActive (true);
		loadingSession = openSession;

		CommonMessage cm = new CommonMessage ();
		// Flag 1 starts room creation. Its answer arrives as a CommonResultExMessage with
		// RequestFlag 1.
		cm.flag = 1;

		Websocket.instance.Send (cm);
	}

	public void OnLobbyButton() {

	}

	public void OnCancelButton() {

		gameObject.SetActive (false);
	}

	void HandleCommonMessage(CommonResultMessage data) {
		
		// Drops replies to requests sent before the dialog was last enabled or disabled.
		if (openSession != loadingSession) {

			return;
		}

		// Codes 10, 11 and 12 each hide the spinner and show a localized error. Any other code is
		// treated as joined and goes straight to the game scene in online mode.
		if (data.RequestFlag == 3) {

			if (data.Code == 10) {

				loading.SetActive(false);
				msgDialog.Show(MonoSingleton<LanguageManager>.instance.GetStringByKey("room_not_exist"), MonoSingleton<LanguageManager>.instance.GetStringByKey("message"), null);

			} else if (data.Code == 11) {

				loading.SetActive(false);
				msgDialog.Show(MonoSingleton<LanguageManager>.instance.GetStringByKey("room_is_full"), MonoSingleton<LanguageManager>.instance.GetStringByKey("message"), null);

			} else if (data.Code == 12) {

				loading.SetActive(false);
				msgDialog.Show(MonoSingleton<LanguageManager>.instance.GetStringByKey("cannot_join_room"), MonoSingleton<LanguageManager>.instance.GetStringByKey("message"), null);

			} else {
				
				ChessOnline.instance.chessMode = ChessMode.Online;
				DorrinexLoader.instance.LoadSceneA(Scene.game);
			}
		}
	}

	void HandleCommonExMessage(CommonResultExMessage data) {

		if (openSession != loadingSession) {

			return;
		}

		if (data.RequestFlag == 1) {

			// Code 0 means the room was created. resultData is sent back unchanged as a flag 3
			// join request, which HandleCommonMessage then answers.
			if (data.Code == 0) {

				CommonMessage cm = new CommonMessage ();
				cm.flag = 3;
				cm.requestData = data.resultData;

				Websocket.instance.Send (cm);

			} else {

				loading.SetActive(false);
				msgDialog.Show(MonoSingleton<LanguageManager>.instance.GetStringByKey("cannot_create_room"), MonoSingleton<LanguageManager>.instance.GetStringByKey("message"), null);
			}
		}
	}

	void HandleQuickJoinMessage(QuickJoinResultMessage data) {

		// Slot 1 makes this player Red and slot 2 makes them Blue. Any other slot leaves the group
		// unchanged, but the game still starts.
		if (data.code == 0) {

			if (data.youAreInSlot == 1) {

				ChessOnline.instance.meChessGroup = ChessGroup.Red;
				ChessOnline.instance.player1.name = data.opponentName;

			} else if (data.youAreInSlot == 2) {

				ChessOnline.instance.meChessGroup = ChessGroup.Blue;
				ChessOnline.instance.player2.name = data.opponentName;
			}

			ChessOnline.instance.chessMode = ChessMode.Online;
			DorrinexLoader.instance.LoadSceneA(Scene.game);
		}
	}
}
