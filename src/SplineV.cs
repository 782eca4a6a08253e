using UnityEngine;
using System.Collections.Generic;

public class SplineV
{
	public enum SampleType
	{
		Discrete,
		Linear
	}

	private List<float> times_ = new List<float>();
	private List<Vector3> values_ = new List<Vector3>();
	private float magnitude_;

	public bool isValid
	{
		get { return values_.Count > 0; }
	}

	public Vector3 end
	{
		get { return values_[values_.Count - 1]; }
	}

	public float endTime
	{
		get { return times_[times_.Count - 1]; }
	}

	// Keys are expected in rising time order.
	public void AddKey(float time, Vector3 value)
	{
		if (isValid)
		{
			magnitude_ += (value - end).magnitude;
		}
		times_.Add(time);
		values_.Add(value);
	}

	public float GetMagnitude()
	{
		return magnitude_;
	}

	public float CalMagnitude()
	{
		magnitude_ = 0;
		for (int i = 1; i < values_.Count; i++)
		{
			magnitude_ += (values_[i] - values_[i - 1]).magnitude;
		}
		return magnitude_;
	}

	public Vector3 Sample(float time, SampleType type)
	{
		if (!isValid)
		{
			return Vector3.zero;
		}
		if (time <= times_[0])
		{
			return values_[0];
		}
		if (time >= endTime)
		{
			return end;
		}

		int index = FindKey(time);
		if (type == SampleType.Discrete)
		{
			return values_[index];
		}

		float span = times_[index + 1] - times_[index];
		float t = span > 0 ? (time - times_[index]) / span : 0;
		return Vector3.Lerp(values_[index], values_[index + 1], t);
	}

	// The last key whose time is not after the given time.
	private int FindKey(float time)
	{
		int low = 0;
		int high = times_.Count - 1;
		while (low < high)
		{
			int mid = (low + high + 1) / 2;
			if (times_[mid] <= time)
			{
				low = mid;
			}
			else
			{
				high = mid - 1;
			}
		}
		return low;
	}

	// Resamples the path into count + 1 points spaced evenly along its length (the path's own
	// keys are its length divided by rate). Each new key is the distance travelled along the new
	// points, so the result's end time equals its magnitude.
	public static SplineV Normalize(SplineV path, int count, float rate)
	{
		SplineV result = new SplineV();
		if (!path.isValid)
		{
			return result;
		}

		float length = path.CalMagnitude();
		if (count < 1 || length <= 0)
		{
			result.AddKey(0, path.values_[0]);
			return result;
		}

		float step = length / count;
		for (int i = 0; i <= count; i++)
		{
			Vector3 point = path.Sample(step * i / rate, SampleType.Linear);
			if (result.isValid)
			{
				result.AddKey(result.endTime + (point - result.end).magnitude, point);
			}
			else
			{
				result.AddKey(0, point);
			}
		}
		return result;
	}
}
