/*
 * Shows a discounted offer for one plane with its 3D model and runs the purchase. SetHomeShoping
 * pushes the popup, pauses the current state, fills labels and prices, and asks PlaneManager for
 * the model, which SetModel attaches under _gearPoint. BuyButton charges 70% of the gold price, or
 * of the jewel price when there is no positive gold price, after a confirmation box, or offers the
 * exchange shop when funds are short. Close pops the popup stack twice, destroys the model and
 * undoes the camera and state changes.
 */
using UnityEngine;
using DuelX;

public class HomeShopingGUI : MonoBehaviour , IPopup{
	
	static HomeShopingGUI _instance;
	public GameObject _guiObj;
	
	public UILabel _title;
	public UILabel _homeshopingPRFront;
	public UILabel _homeshopingPRBack;
	
	public UILabel _gearBuy;
	
	public UISprite _gearType;
	public UISprite _gearClass;
	public UILabel _gearName;
	
	public UISprite _moneyTypeIcon;
	public UILabel _price;
	public UILabel _salePrice;
	
	public Transform _gearPoint;
	
	PlaneInfo _planeInfo;
	
	public static HomeShopingGUI Instance
	{
		get
		{
			return _instance;
		}
	}
	
    public IPopup getInstance()
    {
        return this;
    }
	
	void Start()
	{
		// Instance stays null until Start runs, and nothing else assigns it.
		_instance = this;
	}
	
	public void SetLabel()
	{
		_title.text = TextLanguage.GetText("FriscaHomeShoping");
		_homeshopingPRFront.text = TextLanguage.GetText("HomeShopingPRFront");
		_homeshopingPRBack.text = TextLanguage.GetText("HomeShopingPRBack");
		
		_gearBuy.text = TextLanguage.GetText("GearBuy");
		
	}
	
	public void SetHomeShoping(PlaneInfo planeInfo)
	{
        PopupManager.getInstance.Push(this);
		SetLabel();
		
		StateMainGUI.instance._buttons.SetActive(false);
		StateBase.currentState.Pause();
		_guiObj.SetActive(true);
		_gearPoint.gameObject.SetActive(true);
		
		_planeInfo = planeInfo;
		int rowNum = (int)planeInfo.gearClass;
		// gearClass is used as an index here, so only the values 0 to 3 have a letter.
		string[] classChar = new string[4]{"B","S","G","P"};
		
		_gearClass.spriteName = string.Format("Class_{0}", classChar[rowNum]);
		
		// A gold price of -1 is replaced by 250 on the PlaneInfo itself, so BuyButton later sees a
		// positive gold price; 250 shows a sale price of (int)(250*0.7) = 175.
		if(_planeInfo.goldPrice == -1)
		{
			_planeInfo.goldPrice = 250;
			_moneyTypeIcon.spriteName = "money";
			_price.text = planeInfo.goldPrice.ToString();
			_salePrice.text = ((int)(planeInfo.goldPrice*0.7f)).ToString();
		}
		else if(_planeInfo.goldPrice > 0)
		{
			_moneyTypeIcon.spriteName = "money";
			_price.text = _planeInfo.goldPrice.ToString();
			_salePrice.text = ((int)(_planeInfo.goldPrice*0.7f)).ToString();
		}
		else
		{

			// Zero or any other non-positive gold price falls back to jewel pricing.
			_moneyTypeIcon.spriteName = "gem";
			_price.text = _planeInfo.jewelPrice.ToString();
			_salePrice.text = ((int)(_planeInfo.jewelPrice*0.7f)).ToString();
		}
		
		_gearType.spriteName = Calculator.GetGearTypeIconName(planeInfo);
		_gearName.text = TextLanguage.GetText(Calculator.TemplateIDToPrefabName(planeInfo.planeKind));
		
		// Adds the Gear layer bit; Close removes it with XOR, so each show and Close must stay
		// paired one to one.
		CamControl.camControl.nguiCam.cullingMask|=1 << (LayerMask.NameToLayer("Gear") & 0x1f);
		
		// The model arrives through the SetModel callback.
		PlaneManager.instance.PlaneKindToPrefabInstance(planeInfo.planeKind, SetModel);
	}
	
	void SetModel(GameObject obj)
	{
		Transform planeTrans = obj.transform;
		planeTrans.parent = _gearPoint;
		planeTrans.localPosition = new Vector3(-80,65,-200);
		planeTrans.localEulerAngles = new Vector3(20f,-140f,0);
		
		// Halves whatever scale the instantiated model already has.
		planeTrans.localScale *= 0.5f;
		PlaneModel planeModel = obj.GetComponent<PlaneModel>();
		if(planeModel != null)
		{
			if(planeModel._boosterEffects != null)
			{
				planeModel._boosterEffects.gameObject.SetActive(false);
			}
		}
	}
	
	public void BuyButton()
	{
		if(_planeInfo.goldPrice > 0)
		{
			// Matches the displayed sale price: 70%, truncated.
			int price = (int)(_planeInfo.goldPrice*0.7f);
			if(MoneySystem.instance.GetMoney(MoneyKind.Gold) >= price)
			{
				// The model is hidden while the message box is up; ClosePopup shows it again on
				// cancel.
				_gearPoint.gameObject.SetActive(false);
				MessageBox.instance.YesNoPopup(TextLanguage.GetText("YouBuyThis"), TextLanguage.GetText("Cancel"), TextLanguage.GetText("Identify"),
				                               ClosePopup, ()=>{
					
					MoneySystem.instance.ConsumeMoney(MoneyKind.Gold,price);
					PlaneInventory.instance.AddPlane(_planeInfo);
					// Close pops twice because the confirmation box is still on the popup stack at
					// this point.
					Close();
				});
			}
			else
			{
				_gearPoint.gameObject.SetActive(false);
				MessageBox.instance.YesNoPopup(TextLanguage.GetText("GoldErrorMessage"), TextLanguage.GetText("Identify"), TextLanguage.GetText("AddGold"),
				                               ClosePopup, ShopGoldAdd); 
			}
		}
		else
		{
			int price = (int)(_planeInfo.jewelPrice*0.7f);
			if(MoneySystem.instance.GetMoney(MoneyKind.Jewel) >= price)
			{
				
				_gearPoint.gameObject.SetActive(false);
				MessageBox.instance.YesNoPopup(TextLanguage.GetText("YouBuyThis"), TextLanguage.GetText("Cancel"), TextLanguage.GetText("Identify"),
				                               ClosePopup, ()=>{
					
					MoneySystem.instance.ConsumeMoney(MoneyKind.Jewel,price);
					PlaneInventory.instance.AddPlane(_planeInfo);
					Close();
				});
			}
			else
			{
				_gearPoint.gameObject.SetActive(false);
				MessageBox.instance.YesNoPopup(TextLanguage.GetText("JewelErrorMessage"), TextLanguage.GetText("Identify"), TextLanguage.GetText("AddJewel"),
				                               ClosePopup, ShopJewelAdd); 
			}
		}
	}

	void ClosePopup() {
		_gearPoint.gameObject.SetActive(true);
	}
	
	void ShopGoldAdd()
	{
		StateMainGUI.instance._shopExchange.ShowExchangeGUI(ExchangeUnitKind.Gold, CloseExchange);
		// The offer stays hidden until the exchange shop returns through CloseExchange.
		_guiObj.SetActive(false);
	}
	
	void ShopJewelAdd()
	{
		StateMainGUI.instance._shopExchange.ShowExchangeGUI(ExchangeUnitKind.Jewel, CloseExchange);
		_guiObj.SetActive(false);
	}
	
	
	void CloseExchange()
	{
		_guiObj.SetActive(true);
		_gearPoint.gameObject.SetActive(true);
		// Pauses the current state again on return from the exchange shop.
		StateBase.currentState.Pause();
	}
	
	public void Close()
	{
        PopupManager.getInstance.Pop(); //close MessageBox
        PopupManager.getInstance.Pop(); //close HomeShopingGUI

		StateMainGUI.instance._buttons.SetActive(true);
		// The model is taken to be child 0 of _gearPoint, where SetModel placed it.
		Destroy(_gearPoint.GetChild(0).gameObject);
		CamControl.camControl.nguiCam.cullingMask^=1 << (LayerMask.NameToLayer("Gear") & 0x1f);
		StateBase.currentState.Resume();
		_guiObj.SetActive(false);
	}
}
