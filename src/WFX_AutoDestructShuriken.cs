/*
 * Every half second while enabled, polls the attached particle system and, once it and its
 * children have finished, either deactivates or destroys the object depending on OnlyDeactivate.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(ParticleSystem))] 
public class WFX_AutoDestructShuriken : MonoBehaviour
{
    public bool OnlyDeactivate;
	
	void OnEnable()
    {
		StartCoroutine("CheckIfAlive");
	}

	IEnumerator CheckIfAlive ()
    {
		while (true)
        {
			yield return new WaitForSeconds(0.5f);
			if (!this.gameObject.particleSystem.IsAlive(true))
            {
				if(OnlyDeactivate) { this.gameObject.SetActive(false); }
				else { Object.Destroy(this.gameObject); }	
				break;
			}
		}
	}	
}
