/*
 * Orbits the camera around target. It spins slowly on its own; a one-finger drag rotates it and a
 * two-finger pinch changes the distance. Any touch input pauses the automatic spin for delay
 * seconds, using ManualRotate and the timer in Update. Each frame the yaw and the clamped pitch
 * build a rotation, and the camera is placed distance units behind the target along it.
 */
using UnityEngine;

public class MouseOrbitImproved : MonoBehaviour
{
	public Transform target;
	public float distance = 1.5f;
	
	public int cameraSpeed = 5;
	public float pinchSpeed;
	
	public float xSpeed = 175f;
	public float ySpeed = 75f;
	public int yMinLimit = 10;
	public int yMaxLimit = 80;
	
	public float minDistance = 0.5f;
	public float maxDistance = 1.5f;

	/// <summary>
	/// Finger spacing from the previous pinch frame. It is compared with curDist to decide the zoom
	/// direction.
	/// </summary>
	private float lastDist;
	private float curDist;
	
	public int yStart;
	
	private float x;
	private float y;
	
	private Touch touch;
	private bool isManualRotate;
	private float startTime;
	private float endTime;
	private float delay = 5f;
	
	private Transform myTransform;

	void Awake()
	{
		myTransform = transform;
	}

	void Start()
	{
		Vector3 angles = transform.eulerAngles;
		x = angles.y;
		y = angles.x;

		// Make the rigid body not change rotation
		if (GetComponent<Rigidbody>())
		{
			GetComponent<Rigidbody>().freezeRotation = true;
		}
	}

	void Update()
	{
		if (target && GetComponent<Camera>())
		{
			// X and Y - spring depending of position onget touch
			if (!isManualRotate) 
			{
				// With the default xSpeed of 175, the automatic spin adds 0.35 degrees per frame,
				// so its speed depends on the frame rate.
				x += xSpeed * 0.002f;
			}
			else 
			{
				// startTime begins at the level time stamped in ManualRotate and grows by
				// deltaTime until it passes that stamp plus delay. The spin resumes about 5
				// seconds after the last touch.
				startTime += Time.deltaTime;
				if (startTime > endTime)
				{
					isManualRotate = false;
				}
			}
		
			


			// zoom, orbit camera
			if(Input.touchCount == 1)
			{
				if (Input.GetTouch(0).phase == TouchPhase.Moved)
				{
					touch = Input.GetTouch(0);
					x += touch.deltaPosition.x * xSpeed * 0.02f;
					y -= touch.deltaPosition.y * ySpeed * 0.02f;

					ManualRotate();
				}
			}

			if (Input.touchCount > 1)			
			{
				if (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(1).phase == TouchPhase.Moved)
				{
					Touch touchZero = Input.GetTouch(0);
					Touch touchOne = Input.GetTouch(1);
				
					curDist = Vector2.Distance(touchZero.position, touchOne.position);
				
					// Moving the fingers apart increases distance and pinching them together
					// decreases it. The step is how far the two finger movements differ, times
					// pinchSpeed / 10.
					if (curDist > lastDist)
					{
						distance += Vector2.Distance(touchZero.deltaPosition, touchOne.deltaPosition) * pinchSpeed / 10f;
					}
					else
					{
						distance -= Vector2.Distance(touchZero.deltaPosition, touchOne.deltaPosition) * pinchSpeed / 10f;
					}
					
					// Clamped to minDistance through maxDistance, 0.5 to 1.5 by default.
					distance = Mathf.Clamp(distance, minDistance, maxDistance);
					lastDist = curDist;
					ManualRotate();
				}
			}
			

			
			// Pitch is wrapped once and clamped to yMinLimit through yMaxLimit, 10 to 80 degrees
			// by default. Yaw is never clamped.
			y = ClampAngle(y, yMinLimit, yMaxLimit);
			Quaternion rotation = Quaternion.Euler(y, x, 0);

			Vector3 negDistance = new Vector3(0.0f, 0.0f, -distance);
			// Putting the camera at -distance on the rotated z axis keeps it facing the target.
			Vector3 position = rotation * negDistance + target.position;

			myTransform.rotation = rotation;
			myTransform.position = position;
		}
	}
	
	private void ManualRotate()
	{
		isManualRotate = true;
		startTime = Time.timeSinceLevelLoad;
		endTime = Time.timeSinceLevelLoad + delay;
	}
	
	private static float ClampAngle(float angle, float min, float max)
	{
		if (angle < -360)
			angle += 360;
		if (angle > 360)
			angle -= 360;
		return Mathf.Clamp(angle, min, max);
	}
}
