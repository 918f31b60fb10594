// The game's own gamble result panel: the gear or item just drawn in the lucky shop (Gamble), until its OK button is pressed.
using UnityEngine;
using DuelX;

/// <summary>
/// A drawn gear shows with its name, class, type, skills and model; a drawn item with its name,
/// icon and count. The OK button (_identifyButton, handler IdentifyButton) closes the panel.
/// </summary>
public class GambleResultGUI : MonoBehaviour, IPopup
{
	public GameObject _gearResult;
	public UILabel _gearName;
	public UISprite _gearClass;
	public UISprite _gearType;
	public SkillSlotInfoGUI _skillSlot;
	public Transform _gearPoint;

	public GameObject _itemResult;
	public UILabel _itemName;
	public UISprite _itemIcon;
	public UILabel _itemCount;

	public GameObject _identifyButton;
	public UILabel _identify;

	private GameObject _gearModel;
	private bool _isShow;

	/// <summary>The panel stays hidden until a result is set.</summary>
	void Awake()
	{
		if (!_isShow)
		{
			gameObject.SetActive(false);
		}
	}

	public IPopup getInstance()
	{
		return this;
	}

	public void Close()
	{
		IdentifyButton();
	}

	public void SetGearResult(PlaneInfo planeInfo)
	{
		Show();
		_gearResult.SetActive(true);
		_itemResult.SetActive(false);

		_gearName.text = TextLanguage.GetText(Calculator.TemplateIDToPrefabName(planeInfo.planeKind));
		_gearClass.spriteName = "Class_" + planeInfo.gearClass.ToString();
		_gearType.spriteName = Calculator.GetGearTypeIconName(planeInfo);
		_skillSlot.SetSkillSlot(planeInfo);

		CamControl.camControl.nguiCam.cullingMask |= 1 << (LayerMask.NameToLayer("Gear") & 31);
		PlaneManager.instance.PlaneKindToPrefabInstance(planeInfo.planeKind, SetModel);
	}

	public void SetItemResult(NewItemKind itemKind, int count)
	{
		Show();
		_gearResult.SetActive(false);
		_itemResult.SetActive(true);

		_itemName.text = TextLanguage.GetText(itemKind.ToString());
		// The icon is picked as the item popup (ItemInfoPopupGUI) picks it.
		_itemIcon.spriteName = string.Format("item_{0}", itemKind.ToString().Length > 9 ? "WorkmanshipItem" : "ExpItem");
		_itemCount.text = "x" + count.ToString();
	}

	void Show()
	{
		if (!_isShow)
		{
			_isShow = true;
			PopupManager.getInstance.Push(this);
		}
		gameObject.SetActive(true);
		_identify.text = TextLanguage.GetText("Identify");
		SoundManager.instance.PlayOneShotGUI(SoundManager.instance._popupView);
		RemoveModel();
	}

	void SetModel(GameObject obj)
	{
		_gearModel = obj;
		Transform modelTrans = obj.transform;
		modelTrans.parent = _gearPoint;
		modelTrans.localPosition = Vector3.zero;
		modelTrans.localEulerAngles = new Vector3(20f, -140f, 0f);
		modelTrans.localScale *= 0.5f;

		PlaneModel planeModel = obj.GetComponent<PlaneModel>();
		if (planeModel != null && planeModel._boosterEffects != null)
		{
			planeModel._boosterEffects.gameObject.SetActive(false);
		}
	}

	void RemoveModel()
	{
		if (_gearModel != null)
		{
			Destroy(_gearModel);
			_gearModel = null;
			CamControl.camControl.nguiCam.cullingMask &= ~(1 << (LayerMask.NameToLayer("Gear") & 31));
		}
	}

	/// <summary>The OK button: closes the panel.</summary>
	public void IdentifyButton()
	{
		if (!_isShow)
		{
			return;
		}
		_isShow = false;
		PopupManager.getInstance.Pop();
		SoundManager.instance.PlayButtonSound();
		RemoveModel();
		gameObject.SetActive(false);
	}
}
