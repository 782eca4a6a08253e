/*
 * Syncs config files with the server in batches, applies them one per frame, and then loads game
 * modules in four stages. Init unloads and preloads the modules, resets the counters and sends the
 * first request. Each OnSyncConfig reply appends its configs to SyncJson_ and either asks for the
 * next batch or passes the whole list to UpdateConfigs. While state_ is UpdateConfig, Update
 * applies one config per frame, and LoadConfigs then chains LoadA through LoadD across frames. A
 * failed sync or any exception ends the panel and sets login to Idle.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using MiniJson;

public class GameModuleLoadController : UIMaskComponent
{
		private const string GUI_PATH = "GUI/Init/GameModuleLoadPanel";
		private const int LOAD_CONFIG_COUNT = 4;

		public Transform titleTxt;
		public Transform progressTxt;
		public UISlider progress;

		private State state_ = State.None;
		/// <summary>
		/// Counts configs to apply during UpdateConfig; the load stages also increment currentNum_.
		/// </summary>
		private int maxNum_;
		private int currentNum_;
		private JsonValue configJson_;

		/// <summary>
		/// Upper bound on configs asked for in one batch.
		/// </summary>
		public int maxSyncNum = 10;
		private int currentSyncIndex_;
		/// <summary>
		/// currentSyncIndex_ is the first config not yet confirmed; nextSyncIndex_ marks the end of
		/// the pending batch and becomes current when its reply arrives.
		/// </summary>
		private int nextSyncIndex_;

		private JsonValue SyncJson_;

		private SocketNetCommand loadCommand_;
		
		public static GameModuleLoadController Create ()
		{
				GameObject go = GameObject.Instantiate (Resources.Load (GUI_PATH)) as GameObject;
				
				GameModuleLoadController controller = go.GetComponent<GameModuleLoadController> ();
				controller.Init ();
				
				return controller;
		}

		public void Init ()
		{
				// In develop mode, moving to a server other than the last area clears stored
				// configs and reinitializes the config manager.
				if (SessionManager.GetInstance ().GetLastAreaId () != SessionManager.GetInstance ().GetCurrentServerId () && SystemConstant.DEVELOP_MODE) {
						Debug.Log ("remove it configs");
						HTUtility.RemoveConfigs ();
						ConfigFileManager.GetInstance ().Init ();
				}

				currentNum_ = 0;
				maxNum_ = 0;
				
				NGUIUtility.SetLabelText (LanguageManager.GetInstance ().GetText ("dialog_game_module_load_title"), titleTxt);
		
				progress.sliderValue = 0.0f;
				GameModule.PreUnLoad ();
				GameModule.UnLoad ();
				GameModule.PreLoad ();

				currentSyncIndex_ = 0;
				nextSyncIndex_ = 0;
				
				SyncJson_ = JsonValue.Array ();
				SetProgress ();
				ConfigFileManager.GetInstance ().UpdateConfigMD5 ();

				RequestSync ();
		}

		private void RequestSync ()
		{
				JsonValue requestJson = ConfigFileManager.GetInstance ().ToRequestJsonValue (currentSyncIndex_, maxSyncNum);
				// Advances by the number of configs actually placed in the request; for example,
				// index 20 with 10 configs sent gives 30.
				nextSyncIndex_ = currentSyncIndex_ + requestJson.Get ("configs").GetLength ();
		
				loadCommand_ = new SocketNetCommand (20000, OnSyncConfig, OnSyncConfigFail);
				loadCommand_.UnAddGID ();
				loadCommand_.SetField (requestJson);
				loadCommand_.SetIsConfigRequest(true);
				SocketManager.GetInstance ().Send (loadCommand_);
		}
		
		public void OnSyncConfig (JsonValue jsonData)
		{
				// The batch end is committed only when the success reply arrives.
				currentSyncIndex_ = nextSyncIndex_;
				JsonValue jsonConfigs = jsonData.Get ("configs");
				for (int i = 0; i < jsonConfigs.GetLength (); i++) {
						SyncJson_.Add (jsonConfigs.Get (i));
				}

				Debug.Log ("json count is " + SyncJson_.GetLength ());

				// Clamps to the total so progress never goes past 1.
				if (currentSyncIndex_ > ConfigFileManager.GetInstance ().GetConfigConut ()) {
						currentSyncIndex_ = ConfigFileManager.GetInstance ().GetConfigConut ();
				}

				SetProgress ();
				// Once every config is covered, applies the collected list; otherwise requests the
				// next batch.
				if (currentSyncIndex_ >= ConfigFileManager.GetInstance ().GetConfigConut ()) {
						UpdateConfigs (SyncJson_);
				} else {
						RequestSync ();
				}
		}

		public void OnSyncConfigFail (JsonValue jsonData)
		{
				WeakTipController.Create (LanguageManager.GetInstance ().GetText ("dialog_server_maintain"));
				LoginManager.GetInstance ().UpdateState (LoginState.Idle);
				End ();
		}

		private void UpdateConfigs (JsonValue configJson)
		{
				// A null or empty list skips straight to module loading.
				if (configJson != null && configJson.GetLength () > 0) {
						currentNum_ = 0;
						configJson_ = configJson;
						maxNum_ = configJson.GetLength ();
						state_ = State.UpdateConfig;
						Debug.Log ("[SyncConfigStateAction] sync config file success");
				} else {
						Debug.Log ("[SyncConfigStateAction] no need to sync config file");
						LoadConfigs ();
				}
		}

		public void Update ()
		{
				// Does nothing outside UpdateConfig; in that state it applies one config per
				// frame.
				if (state_ != State.UpdateConfig) {
						return;
				}
				
				StepUpdateConfigs ();
		}
		
		private void StepUpdateConfigs ()
		{
				// After the last config, LoadConfigs changes the state, which stops this per-frame
				// stepping.
				if (currentNum_ >= maxNum_) {
						LoadConfigs ();
						return;
				}

				try {
						// A throw from any single config ends the whole load through OnFailLoad.
						ConfigFileManager.GetInstance ().UpdateConfig (configJson_.Get (currentNum_));
						IncCurrentNum ();
				} catch (Exception e) {
						Debug.Log (e.ToString ());
						OnFailLoad ();
				}
		}

		public void LoadConfigs ()
		{
				// LoadA runs in this frame, and each later stage waits one frame first: LoadB,
				// then LoadC, then LoadD. OnSuccessLoad follows one frame after LoadD.
				state_ = State.LoadConfig;
				try {
						GameModule.LoadA ();
						IncCurrentNum ();
						StartCoroutine (LoadStep ());
				} catch (Exception e) {
						Debug.Log (e.ToString ());
						OnFailLoad ();
				}
		}

		public IEnumerator LoadStep ()
		{
				yield return 1;
				try {
						GameModule.LoadB ();
						IncCurrentNum ();
						StartCoroutine (LoadSecStep ());
				} catch (Exception e) {
						Debug.Log (e.ToString ());
						OnFailLoad ();
				}
		}

		public IEnumerator LoadSecStep ()
		{
				yield return 1;
				try {
						GameModule.LoadC ();
						IncCurrentNum ();
						StartCoroutine (LoadThirdStep ());
				} catch (Exception e) {
						Debug.Log (e.ToString ());
						OnFailLoad ();
				}
		}

		public IEnumerator LoadThirdStep ()
		{
				yield return 1;
				try {
						GameModule.LoadD ();
						IncCurrentNum ();
						StartCoroutine (LoadFourStep ());
				} catch (Exception e) {
						Debug.Log (e.ToString ());
						OnFailLoad ();
				}
		}

		public IEnumerator LoadFourStep ()
		{
				yield return 1;
				OnSuccessLoad ();
		}

		public void IncCurrentNum ()
		{
				currentNum_++;
		}

		public void OnSuccessLoad ()
		{
				state_ = State.Finish;
				LoginManager.GetInstance ().UpdateState (LoginState.PlayerLogin);
				End ();
		}

		public void OnFailLoad ()
		{
				state_ = State.Finish;
				// Unloads the partly loaded modules, shows a root error dialog and returns login
				// to Idle.
				GameModule.PreUnLoad ();
				GameModule.UnLoad ();
				UIConfirmController.CreateRootPanel (null, LanguageManager.GetInstance ().GetText ("dialog_config_data_error_notify"));

				LoginManager.GetInstance ().UpdateState (LoginState.Idle);
				End ();
		}

		private void SetProgress ()
		{
				// Progress is synced configs over the total; for example, 30 of 120 gives 0.25 and
				// the label "25".
				float value = System.Convert.ToSingle (currentSyncIndex_ / System.Convert.ToSingle (ConfigFileManager.GetInstance ().GetConfigConut ()));
				progress.sliderValue = value;
				NGUIUtility.SetLabelText (System.Convert.ToInt32 (value * 100.0f).ToString (), progressTxt);
		}

		public enum State
		{
				None,
				UpdateConfig,
				LoadConfig,
				Finish
		}
}
