/*
 * Holds driving input flags that other code sets, and turns device tilt into steering with a
 * low-pass filter on accelerometer x.
 */
using UnityEngine;

public class InputManager : MonoBehaviour
{
	private float lowPassValue;
	private float LowPassFilterFactor;
	private float AccelerometerUpdateInterval = 1.0f / 60.0f;
	private float LowPassKernelWidthInSeconds = 0.1f;

	
	public bool Accelerate { get; set; }
	public bool Brake { get; set; }
	public bool HandBrake { get; set; }
	public float Steer { get; set; }
	
	/// <summary>
	/// Brake wins: if both flags are set, the value is -1.
	/// </summary>
	public float AccelerateF { get { return Brake ? -1 : (Accelerate ? 1 : 0); } }
	void Start()
	{
		// (1/60) / 0.1 gives a blend factor of about 0.167 per frame.
		LowPassFilterFactor = AccelerometerUpdateInterval / LowPassKernelWidthInSeconds;
		lowPassValue = Input.acceleration.x;
	}
	
	void Update()
	{
		lowPassValue = Mathf.Lerp(lowPassValue, Input.acceleration.x, LowPassFilterFactor);
		Steer = lowPassValue;
	}
}
