/*
 * Every call returns a new Android client as the IAppodealAdsClient, whatever the platform.
 */
using UnityEngine;

class AppodealAdsClientFactory {
	internal static IAppodealAdsClient GetAppodealAdsClient() {
		return new AndroidAppodealClient(); 
	}
}
