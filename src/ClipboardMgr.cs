/*
 * A lazily created singleton that holds one Android Java clipboard object and forwards strings to
 * that object's SetCopyToClipBoard method.
 */
using UnityEngine;

public class ClipboardMgr {

	private static ClipboardMgr instance = null;
	private AndroidJavaObject jo;

	public static ClipboardMgr Instance
	{
		get
		{
			if (instance == null)
				instance = new ClipboardMgr ();
			return instance;
		}
	}

	public void Init() {
		if (jo == null) {
			jo = new AndroidJavaObject ("com.torrilia.clipboard.Clipboard");
		}
	}

	public void SetCopyToClipBoard(string contents) {
		// Calling Init first is optional, because the Java object is built here on the first copy.
		if (jo == null) {
			jo = new AndroidJavaObject ("com.torrilia.clipboard.Clipboard");
		}
		jo.Call ("SetCopyToClipBoard", contents);
	}
}
