/*
 * Popup contract: return an instance and close the popup.
 */
using UnityEngine;


public interface IPopup  {

	IPopup getInstance();

	void Close();
}
