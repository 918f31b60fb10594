// The game's own exchange popup (missing from the sources): the window of StateMainGUI in which jewels are bought and exchanged for gold or fuel.
using UnityEngine;

/// <summary>
/// Opens on the list of one unit (jewel, gold or fuel); its tab buttons switch the list. Closing
/// it runs the opener's callback once.
/// </summary>
public class ShopExchangeGUI : MonoBehaviour, IPopup
{
	public ExchangeGUI _exchangeGUI;

	private EventCall _closeCallback;

	public IPopup getInstance()
	{
		return this;
	}

	public void ShowExchangeGUI(ExchangeUnitKind unitKind, EventCall onClose)
	{
		if (!gameObject.activeSelf)
		{
			gameObject.SetActive(true);
			PopupManager.getInstance.Push(this);
		}
		_closeCallback = onClose;
		_exchangeGUI.ShowList(unitKind);
	}

	public void JewelButton()
	{
		_exchangeGUI.ShowList(ExchangeUnitKind.Jewel);
	}

	public void GoldButton()
	{
		_exchangeGUI.ShowList(ExchangeUnitKind.Gold);
	}

	public void FuelButton()
	{
		_exchangeGUI.ShowList(ExchangeUnitKind.Fuel);
	}

	public void Close()
	{
		if (!gameObject.activeSelf)
		{
			return;
		}
		SoundManager.instance.PlayButtonSound();
		if (PopupManager.getInstance.GetTop() is ShopExchangeGUI)
		{
			PopupManager.getInstance.Pop();
		}
		gameObject.SetActive(false);

		EventCall closeCallback = _closeCallback;
		_closeCallback = null;
		if (closeCallback != null)
		{
			closeCallback();
		}
	}
}
