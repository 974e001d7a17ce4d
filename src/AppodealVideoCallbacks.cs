/*
 * Bridges the Java VideoCallbacks interface into C#. Each callback from the Android side goes
 * straight to the listener given at construction, with no checks or logging.
 */
using UnityEngine;

public class AppodealVideoCallbacks : AndroidJavaProxy {
	private IVideoAdListener listener;
	internal AppodealVideoCallbacks(IVideoAdListener listener) : base("com.appodeal.ads.VideoCallbacks") {
		this.listener = listener;
	}

	void onVideoLoaded() {
		listener.onVideoLoaded ();
	}
	void onVideoFailedToLoad() {
		listener.onVideoFailedToLoad ();
	}
	void onVideoShown() {
		listener.onVideoShown ();
	}
	void onVideoFinished() {
		listener.onVideoFinished ();
	}
	void onVideoClosed() {
		listener.onVideoClosed ();
	}
}
