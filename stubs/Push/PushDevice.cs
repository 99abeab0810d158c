// Stand-in for the device side of Urban Airship's push plugin: registers the device and tells the UrbanAirship object.
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class PushDevice
{
	// Sends the UrbanAirship object the two callbacks of a successful registration, with a token made from the device id.
	public static void Register()
	{
		GameObject urbanAirship = GameObject.Find("UrbanAirship");
		if (urbanAirship == null)
		{
			Debug.LogWarning("PushDevice: no UrbanAirship object to register");
			return;
		}
		byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(SystemInfo.deviceUniqueIdentifier));
		string token = Convert.ToHexString(hash).ToLowerInvariant();
		urbanAirship.SendMessage("remoteRegistrationSucceeded", token);
		urbanAirship.SendMessage("urbanAirshipRegistrationSucceeded");
	}
}
