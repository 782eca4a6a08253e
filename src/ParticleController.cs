using UnityEngine;

public class ParticleController : MonoBehaviour
{
	private ParticleSystem[] particles_;
	private float[] emissionRates_;

	void Awake()
	{
		Collect();
	}

	private void Collect()
	{
		if (particles_ != null)
		{
			return;
		}

		particles_ = GetComponentsInChildren<ParticleSystem>(true);
		emissionRates_ = new float[particles_.Length];
		for (int i = 0; i < particles_.Length; i++)
		{
			emissionRates_[i] = particles_[i].emissionRate;
		}
	}

	public void Play()
	{
		Collect();
		for (int i = 0; i < particles_.Length; i++)
		{
			// Brings back the emission that StopEmit turned off.
			particles_[i].emissionRate = emissionRates_[i];
			particles_[i].Play();
		}
	}

	public void Stop()
	{
		Collect();
		for (int i = 0; i < particles_.Length; i++)
		{
			particles_[i].Stop();
		}
	}

	// Stops new particles only; those already out play to their end.
	public void StopEmit()
	{
		Collect();
		for (int i = 0; i < particles_.Length; i++)
		{
			particles_[i].emissionRate = 0;
		}
	}
}
