/*
 * Off Android, setting a download listener does nothing but log a message.
 */
using UnityEngine;
using AnyThinkAds.Api;
using AnyThinkAds.Common;

namespace AnyThinkAds
{
	internal class UnityDownloadClient: IATDownloadClient {
		public void setListener(ATDownloadAdListener listener) {
			Debug.Log("Must run on Android platform");
		}
	}
}
