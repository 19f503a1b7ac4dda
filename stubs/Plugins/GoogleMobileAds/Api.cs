// Stand-in for the Google Mobile Ads Unity SDK types (GoogleMobileAds.Api) that the interfaces in
// src/GoogleMobileAds/Common name. No game code builds or reads them, so they carry no members.
using System;

namespace GoogleMobileAds.Api
{
	public class AdSize
	{
	}

	public class AdRequest
	{
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
	}

	public class CustomNativeEventArgs : EventArgs
	{
	}
}
