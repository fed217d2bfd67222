// Stand-in for the UniRate rate-this-app prompt: prints that the prompt would show.
using UnityEngine;

public class UniRate
{
	public static readonly UniRate Instance = new UniRate();

	public void RateIfNetworkAvailable() { Debug.Log("UniRate: the rating prompt would show"); }
}
