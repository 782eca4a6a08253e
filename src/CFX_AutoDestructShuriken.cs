/*
 * Removes a particle effect once it has finished or outlived timeLife, checking every half second;
 * OnlyDeactivate hides the object instead of destroying it.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoDestructShuriken : MonoBehaviour
{
	public bool OnlyDeactivate;
	private float startTime_;
	/// <summary>
	/// Zero or less turns off the time cap; because checks run every 0.5 s, a value of 1.2 ends the
	/// effect at about 1.5 s.
	/// </summary>
	public float timeLife = -1;

	void OnEnable()
	{
		startTime_ = Time.time;
		StartCoroutine("CheckIfAlive");	
 	}
	
	IEnumerator CheckIfAlive ()
	{
		while(true) 
		{	
			yield return new WaitForSeconds(0.5f);
			if(!GetComponent<ParticleSystem>().IsAlive(true)) 
			{
				if(OnlyDeactivate)
				{ 
					gameObject.SetActive(false);
				}
				else 
				{
					GameObject.Destroy(gameObject);
				}
				break;
			}
			else if(timeLife > 0 && Time.time - startTime_ > timeLife)
			{
				if(OnlyDeactivate)
				{ 
					gameObject.SetActive(false);
				}
				else 
				{
					Destroy(gameObject);
				}
				break;
			}
		}
	}
}
