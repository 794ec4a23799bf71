/*
 * Builds a drift score on each frame that has throttle above zero and the hand brake held, adding
 * |steer| × scorePerSecond × frame time. On any other frame it banks that score into
 * trackDriftScore and clears it.
 */
using UnityEngine;

public class DriftManager : MonoBehaviour
{
	public float scorePerSecond = 1000f;
	public float trackDriftScore;
	
	private float driftScore;
	private InputManager input;
	
	void Start()
	{
		input = FindObjectOfType<InputManager>();
	}
	
	void Update()
	{
		if (input.AccelerateF > 0 && input.HandBrake)
		{
			driftScore += Mathf.Abs(input.Steer) * scorePerSecond * Time.deltaTime;
		}
		else
		{
			ApplyDriftScore();
		}
	}
	
	public void ApplyDriftScore()
	{
		trackDriftScore += driftScore;
		driftScore = 0;
	}
}
