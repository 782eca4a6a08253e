/*
 * Scene component that maps sailor model ids to resource paths set in the inspector and loads the
 * model prefabs when asked. Awake stores this instance for GetInstance, so sailors can be built
 * only after it has woken. A second instance logs an error and replaces the first.
 */
using UnityEngine;
using System;
using MiniJson;
public class SailorModelFactory : MonoBehaviour 
{
    public SailorModelPair[] sailorModels_;

    static private SailorModelFactory instance_;
    
    public GameObject preSleepEffect_;
    void Awake()
    {
        if (instance_)
            Debug.LogError("Constructor twice!!!");
        instance_ = this;
    }

    public static SailorModelFactory GetInstance()
    {
        return instance_;
    }

	public GameObject GetSailorModel(int id)
	{
        foreach(SailorModelPair sailorModel in sailorModels_){
            if(sailorModel.id == id){
                Debug.Log("sailorModel.modelPath "+sailorModel.modelPath);
                return Resources.Load(sailorModel.modelPath, typeof(GameObject)) as GameObject;
                
            }
        }
        return Resources.Load(sailorModels_[0].modelPath, typeof(GameObject)) as GameObject;
	}

    public GameObject RandomSailorModel()
    {
        // Random.Range with int bounds excludes the upper bound, so any entry can be picked.
        return Resources.Load(sailorModels_[UnityEngine.Random.Range(0, sailorModels_.Length)].modelPath,
            typeof(GameObject)) as GameObject;
    }

    public GameObject GetSleepEffect()
    {
        return preSleepEffect_;
    }
}
