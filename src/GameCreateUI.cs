/*
 * Drives the new-character screen. It starts with a random name and portrait, opens the photo
 * list, and slides the head box in on the first resume. On confirm it checks the name, fades the
 * shine in, and only then sends create request 20005. A successful create, or a login check
 * (20004) that reports exist as 1, goes through OnProfileBuild. That method saves the session,
 * loads basic data, may notify the SLB host (453), slides the head box back, and only then sets
 * login to GoToPlot. isEnter_ blocks double submits, and FailCallback clears it.
 */
using System;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;
using MiniJson;

public class GameCreateUI : UIComponent
{
		public UISprite playShineSprite;
		public Transform	playButtonTrans;
		public Transform	headPortraitTrans;
		public UIInput	nameUIInput;
		public Transform diceTrans;

		public Transform headBoxTrans;
		public Transform headBoxDestTrans;
		
		/// <summary>
		/// Icon id sent in the create request; SetPhotoID also pushes it to PlayerInfo.
		/// </summary>
		private int selectPhotoID_;

		/// <summary>
		/// Set once a valid confirm starts and cleared only by FailCallback, so later confirms are
		/// ignored while a request is pending.
		/// </summary>
		private bool isEnter_;

		/// <summary>
		/// Head box position recorded before it slides open; OnProfileBuild tweens back to it.
		/// </summary>
		private Vector3 headBoxOriginPos;
		/// <summary>
		/// Makes OnResume open the head box only on its first call.
		/// </summary>
		private bool isInit_;

		public override void Start ()
		{
				base.Start ();
				isEnter_ = false;

				NGUIUtility.SetLabelText (LanguageManager.GetInstance ().GetText ("dialog_button_play"), playButtonTrans);
				SetInputName ();
				// Random.Range with int arguments excludes the upper bound, so the first portrait
				// id is 1 to 7.
				SetPhotoID (UnityEngine.Random.Range (1, 8));

				HidePlayShine ();

				OnSelectPhoto ();
		}

		public void OnSelectPhoto ()
		{
				PhotoListUI.Create (this);
		}

		public override void OnResume ()
		{
			if(!isInit_)
			{
				isInit_ = true;
				StartCoroutine(OpenHeadBox());
			}
		}

		/// <summary>
		/// Waits half a second, plays the open sound, records the start position, then tweens the
		/// box to headBoxDestTrans over 0.6 seconds.
		/// </summary>
		public IEnumerator OpenHeadBox()
		{
			yield return new WaitForSeconds(0.5f);
			AudioManager.GetInstance().PlaySound(AudioManager.SoundType.OpenBox);
			headBoxOriginPos = headBoxTrans.transform.localPosition;
			HOTween.To(headBoxTrans,0.6f,new TweenParms().Prop("localPosition",headBoxDestTrans.localPosition)).Play();
		}

		public void SetInputName ()
		{
				nameUIInput.label.text = GenName ();
				// Generated names use a grey tint; OnTouchInput resets the label to the same grey.
				nameUIInput.label.color = new Color (152f / 255f, 146f / 255f, 136f / 255f);
		}

		public void OnRandomName (GameObject clickObject)
		{
				nameUIInput.label.text = GenName ();
				// Stops any tween on the label and forces full alpha while keeping its current
				// RGB.
				HOTween.Kill (nameUIInput.label);
				Color c = nameUIInput.label.color;
				c.a = 1f;
				nameUIInput.label.color = c;
		}

		public void OnTouchInput (GameObject clickObject)
		{
				Debug.Log ("OnTouchInput");
				HOTween.Kill (nameUIInput.label);
				nameUIInput.label.color = new Color (152f / 255f, 146f / 255f, 136f / 255f);
		}

		public void OnConfirm ()
		{
				if (isEnter_) {
						return;
				}

				// Refuses the name while the label still shows the localized input prompt.
				if (LanguageManager.GetInstance ().GetText ("dialog_label_input_name").Equals (nameUIInput.label.text)) {
						WeakTipController.Create (LanguageManager.GetInstance ().GetText ("dialog_input_name_notify"));
						return;
				}

				// Also refuses names that are empty after special characters are escaped.
				if (string.IsNullOrEmpty (GetEscapeName (nameUIInput.label.text))) {
						WeakTipController.Create (LanguageManager.GetInstance ().GetText ("dialog_input_name_notify"));
						return;
				}

				if (!CheckTextLength ()) {
						WeakTipController.Create (LanguageManager.GetInstance ().GetText ("dialog_name_length_check"));
						return;
				}
				
				isEnter_ = true;

				// The shine fades to white over 1 second, and the request is sent only from its
				// OnComplete callback, so isEnter_ must already be set here.
				Sequence seq = new Sequence ();
				seq.Append (HOTween.To (playShineSprite, 1, new TweenParms ().Prop ("color", Color.white).OnComplete (ConfirmCallback)));
				seq.Play ();
				return;
		}

		/// <summary>
		/// Counts characters, or uses CalStandardLength when the language is Chinese; the valid
		/// range is 2 to 12 inclusive. For example, a 2-character name passes and a 13-character
		/// one fails.
		/// </summary>
		private bool CheckTextLength ()
		{
				int count = nameUIInput.label.text.Length;
				if (LanguageManager.GetInstance ().IsChinese ()) {
						count = HTUtility.CalStandardLength (nameUIInput.label.text);
				}

				Debug.Log ("name size is " + count);

				if (count > 12) {
						return false;
				}

				if (count < 2) {
						return false;
				}
				return true;
		}

		private void ConfirmCallback ()
		{
				// Restarts the looping half-alpha shine while the reply is pending.
				HOTween.To (playShineSprite, 1, new TweenParms ().Prop ("color", new Color (1, 1, 1, 0.5f)).Loops (-1, LoopType.Yoyo)).Play ();

				SocketNetCommand socketNetCommand = new SocketNetCommand (this, 20005, OnProfileCreated, FailCallback);
				socketNetCommand.AddField ("name", GetEscapeName (nameUIInput.label.text));
				socketNetCommand.UnAddGID ();
				socketNetCommand.AddField ("loginId", SessionManager.GetInstance ().GetLoginId ());
				// accountType is sent as a string here by appending an empty string;
				// CheckUserExist sends the raw value.
				socketNetCommand.AddField ("accountType", GamePlatform.GetInstance ().GetAccountType () + string.Empty);
				socketNetCommand.AddField ("areaId", SessionManager.GetInstance ().GetCurrentServerId ());
				socketNetCommand.AddField ("icon", selectPhotoID_);
				socketNetCommand.AddField ("shipDef", 1);
				SocketManager.GetInstance ().Send (socketNetCommand);
		}
		
		public void FailCallback (JsonValue jsonData)
		{
				// Stops the shine and shows a tip for codes 1020, 1021 and 1022. For code 1011 it
				// asks whether the account already exists. isEnter_ is cleared on every path so
				// the player can retry.
				HidePlayShine ();
				int code = NetUtility.GetStatusCode (jsonData);
				Debug.Log ("status code is " + code);
				if (code == 1020) {
						WeakTipController.Create (LanguageManager.GetInstance ().GetText ("dialog_userExisted"));
				} else if (code == 1021) {
						WeakTipController.Create (LanguageManager.GetInstance ().GetText ("dialog_player_name_exist_risk_notify"));
				} else if (code == 1022) {
						WeakTipController.Create (LanguageManager.GetInstance ().GetText ("dialog_name_length_check"));
				} else if (code == 1011) {
						CheckUserExist ();
				}
				isEnter_ = false;
		}
		
		private void CheckUserExist ()
		{
				// This request has only a success handler.
				SocketNetCommand socketNetCommand = new SocketNetCommand (this, 20004, LoginOver);
				socketNetCommand.UnAddGID ();
				socketNetCommand.AddField ("accountType", GamePlatform.GetInstance ().GetAccountType ());
				socketNetCommand.AddField ("loginId", SessionManager.GetInstance ().GetLoginId ());
				socketNetCommand.AddField ("areaId", SessionManager.GetInstance ().GetCurrentServerId ());
				socketNetCommand.AddField ("isUpdateMac", 1);

				SocketManager.GetInstance ().Send (socketNetCommand);
		}
		
		private void LoginOver (JsonValue jsonData)
		{
				int userExist = jsonData.Get ("exist").GetInt ();
				// The profile is built only when exist is 1; any other value leaves the screen as
				// it is.
				if (userExist == 1) {
						OnProfileBuild (jsonData);
				}
		}

		public void OnProfileCreated (JsonValue jsonData)
		{
				// Only a newly created profile broadcasts stat event 3 and stores a creation time;
				// the LoginOver path skips both.
				EventNotificationCenter.GetInstance ().Broadcast<int> ("stat_events", 3);
				SessionManager.GetInstance().SetCreateTime(GameManager.GetInstance().GetCurrentTime());
				OnProfileBuild (jsonData);
		}

		public void OnProfileBuild (JsonValue jsonData)
		{
				SessionManager.GetInstance().Save();
				// parse data to game
				SignInInitManager.GetInstance ().LoadBasicData (jsonData);

				// Skipped on the platform that IsVelneViaPlatform reports.
				if (!GamePlatform.GetInstance ().IsVelneViaPlatform ()) {
						SendCreateRoleToServer ();
				}

				AudioManager.GetInstance().PlaySound(AudioManager.SoundType.CloseBox);
				nameUIInput.label.text = string.Empty;

				// The GoToPlot state change waits until the head box has slid back to its recorded
				// position.
				HOTween.To(headBoxTrans,0.6f,new TweenParms().Prop("localPosition",headBoxOriginPos).OnComplete(OnProfileCreatedCallback)).Play();
		}

		private void SendCreateRoleToServer ()
		{
				// Non-blocking request to the SLB host and port, without global handling; its
				// success handler does nothing.
				SocketNetCommand socketNetCommand = new SocketNetCommand(this, 453, SendCreateRoleToServerSuccess);
				socketNetCommand.SetIsBlock(false);
				socketNetCommand.SetDoGlobalHandle(false);
				socketNetCommand.SetHost (GamePlatform.GetInstance ().GetSlbProp ().host);
				socketNetCommand.SetPort (GamePlatform.GetInstance ().GetSlbProp ().port);
				socketNetCommand.UnAddGID ();
				socketNetCommand.AddField ("uid", SessionManager.GetInstance ().GetLoginId ());
				socketNetCommand.AddField ("areaId", SessionManager.GetInstance ().GetLastAreaId ());
				SocketManager.GetInstance ().Send (socketNetCommand);
		}

		private void SendCreateRoleToServerSuccess (JsonValue jsonData)
		{

		}
		
		public void OnProfileCreatedCallback ()
		{
				LoginManager.GetInstance ().UpdateState (LoginState.GoToPlot);
		}

		/// <summary>
		/// Updates the portrait sprite, the stored id and the PlayerInfo icon together.
		/// </summary>
		public void SetPhotoID (int selectPhotoID)
		{
				string photoName = GlobalConfig.GetPhotoNameById (selectPhotoID);
				NGUIUtility.SetSprite (photoName, headPortraitTrans);
				selectPhotoID_ = selectPhotoID;
				PlayerInfo.GetInstance ().SetIcon (selectPhotoID_);
		}
	
		public int GetPhotoId(){
			return selectPhotoID_;
		}
		
		private void HidePlayShine ()
		{
				HOTween.Kill (playShineSprite);
				// Stops the shine tween and hides the sprite by setting its alpha to 0.
				playShineSprite.alpha = 0;
		}

		private string GenName ()
		{
				string name = LanguageManager.GetInstance ().GetRandomName ();
				return name;
		}

		private string GetEscapeName (string name)
		{
				return HTUtility.EscapeSpecialString (name);
		}
}
