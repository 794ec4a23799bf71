/*
 * Data on one garage car: its price, a lock flag and a season number.
 */
using UnityEngine;

public class CarLocked : MonoBehaviour
{
	public int carPrice;
	public bool carLocked = true;
	public int availableAtSeason = 1;
}
