using UnityEngine;

/* 상점안에 GUI기어슬롯에 대한 정보 */
public class ShopGearSlotGUI : MonoBehaviour
{
    public GameObject _slotObj;
	public UILabel _gearName;
    public Transform _slot;
	public UISprite _gearType;
	public UISprite _priceIcon;
	public UILabel _price;
	public PlaneInfo _planeInfo;


	/* 기어슬롯에 대한 정보 설정 */
	public void SetGUI(PlaneInfo planeInfo, bool isBuyState)
	{
		// Bought slots are blanked and nothing else is set.
		if(isBuyState)
		{
            SetBoughtState();
			return;
		}

        // 잠금 해제된 스테이지는 색상 다르게 처리
        GetComponent<UIButton>().defaultColor = Color.white;

		_planeInfo = planeInfo;
		
		// 기어명
        _gearName.text = TextLanguage.GetText(Calculator.TemplateIDToPrefabName(planeInfo.planeKind));

		_slotObj.SetActive(true);
		// 기어타입
		_gearType.spriteName = Calculator.GetGearTypeIconName(planeInfo);

		// 가격타입, 가격
        if(planeInfo.goldPrice > 0)
		{
			_priceIcon.spriteName = "money";
			_price.text = planeInfo.goldPrice.ToString();
		}
		else
		{
			_priceIcon.spriteName = "gem";
			_price.text = planeInfo.jewelPrice.ToString();
		}

		// 기존 슬롯에 들어있는 비행기 제거
        if(_slot.childCount > 0)
		{
			// Destroy takes effect at the end of the frame, and only the first child is removed.
			Destroy(_slot.GetChild(0).gameObject);
		}
        // The model arrives through the SetModel callback.
        PlaneManager.instance.PlaneKindToPrefabInstance(planeInfo.planeKind, SetModel);
	}
	
	/* 슬롯 모델 설정 */
	void SetModel(GameObject obj)
	{
        Transform objTrans = obj.transform;

		objTrans.parent = _slot;
		// Fixed display pose. The scale is 20% of the prefab's own scale.
		objTrans.localPosition = new Vector3(-5f, -5f, -50f);
		objTrans.localEulerAngles = new Vector3(20f, -150f, 0f);
		objTrans.localScale = objTrans.localScale * 0.2f;
	}
    
    /* 슬롯 잠금 상태 */
    public void SetLock()
    {
        // Half-transparent button with its contents hidden.
        GetComponent<UIButton>().defaultColor = new Color(1f,1f,1f,0.5f);
        _slotObj.SetActive(false);
    }

    /* 이 GUI가 보여지지 않게될 때 (모델 제거) */
	public void Exit()
	{
		// 기존 슬롯에 들어있는 비행기 제거
		if(_slot.childCount > 0)
		{
			Destroy(_slot.GetChild(0).gameObject);
		}
	}

	/* 구매 완료한 경우의 GUI 셋팅 */
	public void SetBoughtState()
	{
		_gearName.text = string.Empty;
		_gearType.spriteName = string.Empty;
		_priceIcon.spriteName = string.Empty;
		_price.text = string.Empty;
		
		// A null _planeInfo marks a slot with nothing for sale.
		_planeInfo = null;
		
		if(_slot.childCount > 0)
		{
			Destroy(_slot.GetChild(0).gameObject);
		}
	}
}
