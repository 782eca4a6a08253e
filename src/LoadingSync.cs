/*
 * Runs the loading scene. Start marks loading, runs the current scene's pre-unload and the wait
 * scene's pre-load, and starts loading the wait scene asynchronously. It also shows a hint and a
 * random model. Update mirrors load progress on the slider; when the load is done it runs the post
 * hooks and reports LoadFinished. One second later it destroys itself and the model and unloads
 * unused assets.
 */
using UnityEngine;

public class LoadingSync : MonoBehaviour
{
		private AsyncOperation loadValue_;
		public GameObject ProgressBar;
		public Transform hintLabel;
		public GameObject	modelObj;
		
		private UISlider slider_;
		private HTScene curScene_;
		private HTScene nextScene_;
		public enum LoadingState{loading = 0,loaded = 1};
		private LoadingState state_ = LoadingState.loading;
		private float stayTime_;

		public void Start(){
				slider_ = ProgressBar.GetComponent<UISlider>();
				HTSceneManager.GetInstance().SetLoadingScene(true);
				curScene_ = HTSceneManager.GetInstance().GetLoadingScene();
				nextScene_ = HTSceneManager.GetInstance().GetWaitScene();
			
				curScene_.OnPreUnLoad(nextScene_);
				nextScene_.OnPreLoad();
		
				loadValue_ = Application.LoadLevelAsync(nextScene_.GetName());
				// Keeps this object through the level change so that Update can run the post-load
				// hooks.
				DontDestroyOnLoad(gameObject);
				
				state_ = LoadingState.loading;
				stayTime_ = 0;
				
				NGUIUtility.SetLabelText(HintManager.GetInstance().GetRandomHint(),hintLabel);
				
				HTUtility.ClearChildren(modelObj);
				GameObject model = LoadingCharacterFactory.GetInstance().GetRandomModel();
				
				model = HTUtility.BuildPrefab(model,modelObj.transform);
				
				HTUtility.ChangeLayer(model,"loadinggui",true);
				// The model root also survives the change; it is destroyed together with this
				// object after the one-second stay.
				DontDestroyOnLoad(modelObj);
		
		}

		public void Update(){
				switch(state_){
						case LoadingState.loading:
								slider_.sliderValue = loadValue_.progress;
								if (loadValue_.isDone)
								{
										curScene_.OnPostUnLoad();
										nextScene_.OnPostLoad(curScene_);
										
										HTSceneManager.GetInstance().LoadFinished();
										state_ = LoadingState.loaded;
								}
								break;
						case LoadingState.loaded:
								stayTime_+= Time.deltaTime;
								if (stayTime_ >= 1f){
										Destroy(gameObject);
										Destroy(modelObj);
										UIManager.GetInstance().UnloadUnusedAssets();
								}
								break;
				}
		}
}
