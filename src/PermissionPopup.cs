/*
 * A popup that stores an optional callback, which Hide invokes once before deactivating the popup.
 */
using UnityEngine;
using System;

public class PermissionPopup : MonoBehaviour
{
	private Action callback;

	public void Show(Action hideCallback = null)
	{
		callback = hideCallback;
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		if (callback != null)
		{
			callback();
			callback = null;
		}

		gameObject.SetActive(false);
	}
}
