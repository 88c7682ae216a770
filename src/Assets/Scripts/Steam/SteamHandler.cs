/*
 * Runs pending Steam client callbacks once per frame.
 */
using Steamworks;
using UnityEngine;

#region Steam

public class SteamHandler : MonoBehaviour
{
	void Update()
	{
		SteamClient.RunCallbacks();
	}
}

#endregion
