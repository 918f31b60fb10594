// The game's own main panel of the gear-mix screen: the main gear, the two sub-gear slots, the cost popup and the assemble effect.
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A tap on a sub-gear slot opens the gear list; a level-10 gear fills the slot
/// (MixSubGearCellGUI.SetSelectGear). With both slots filled the assemble button opens the cost
/// popup; paying in gold or jewels starts the assemble effect, and then AssembleManager assembles:
/// the main gear is replaced by the result and the two sub gears leave the inventory.
/// </summary>
public class MixMainGearView : MonoBehaviour
{
	public MixSubGearCellGUI _mainGearCell;
	public MixSubGearCellGUI[] _subGearCell;
	public GameObject _assamble;
	public GameObject _assembleCostPopup;
	public UILabel _goldCost;
	public UILabel _jewelCost;
	public GameObject _assembleEffect;
	public float _assembleEffectTime = 2f;

	private MixGUI _mixGUI;
	private int _gold = Content.AssembleCostGold;
	private int _jewel = Content.AssembleCostJewel;

	/// <summary>The gold price of one assembly.</summary>
	public int gold
	{
		get { return _gold; }
		set { _gold = value; }
	}

	/// <summary>The jewel price of one assembly.</summary>
	public int jewel
	{
		get { return _jewel; }
		set { _jewel = value; }
	}

	/// <summary>Shows mainGear with both slots empty, at the standard price.</summary>
	public void SetMainGear(MixGUI mixGUI, PlaneInfo mainGear)
	{
		_mixGUI = mixGUI;
		_gold = Content.AssembleCostGold;
		_jewel = Content.AssembleCostJewel;

		_mainGearCell._emptyGUI.SetActive(false);
		_mainGearCell._planeCellGUI.SetActive(true);
		_mainGearCell.SetPlaneCell(mainGear);

		ClearSubGearCells();

		_assembleCostPopup.SetActive(false);
		_assembleEffect.SetActive(false);
		// A gear assembled five times can go no further.
		_assamble.SetActive(mainGear.assembleCount < 5);
	}

	/// <summary>Removes the models of the shown gears.</summary>
	public void CloseGUI()
	{
		if (_mainGearCell.planeInfo != null)
		{
			_mainGearCell.CloseGUI();
		}
		ClearSubGearCells();
	}

	void ClearSubGearCells()
	{
		for (int i = 0; i < _subGearCell.Length; i++)
		{
			if (_subGearCell[i].planeInfo != null)
			{
				_subGearCell[i].CloseGUI();
			}
			_subGearCell[i].Init();
		}
	}

	/// <summary>
	/// Opens the gear list for a slot, leaving out the main gear and the gears already in a slot. This
	/// view hides until the list closes.
	/// </summary>
	public void SelectSubGearCell(MixSubGearCellGUI cell)
	{
		SoundManager.instance.PlayButtonSound();

		List<PlaneInfo> choiced = new List<PlaneInfo>();
		choiced.Add(AssembleManager.instance.mainGear);
		for (int i = 0; i < _subGearCell.Length; i++)
		{
			if (_subGearCell[i].planeInfo != null)
			{
				choiced.Add(_subGearCell[i].planeInfo);
			}
		}

		gameObject.SetActive(false);
		GearListView.instance.ShowGearListGUI(PlaneInventory.instance.planes, choiced, cell.SetSelectGear, ShowView);
	}

	void ShowView()
	{
		gameObject.SetActive(true);
	}

	/// <summary>Called by a slot once its gear is set; with both slots filled the assembly is prepared.</summary>
	public void SelectFinishSubGear()
	{
		List<PlaneInfo> subGears = SubGears();
		if (subGears.Count == _subGearCell.Length)
		{
			AssembleManager.instance.SetAssembleMode(subGears);
		}
	}

	List<PlaneInfo> SubGears()
	{
		List<PlaneInfo> subGears = new List<PlaneInfo>();
		for (int i = 0; i < _subGearCell.Length; i++)
		{
			if (_subGearCell[i].planeInfo != null)
			{
				subGears.Add(_subGearCell[i].planeInfo);
			}
		}
		return subGears;
	}

	public void AssembleButton()
	{
		SoundManager.instance.PlayButtonSound();

		if (SubGears().Count != _subGearCell.Length)
		{
			MessageBox.instance.PlayMessageBox(TextLanguage.GetText("PleaseChoiceGear"), Color.white);
			return;
		}
		if (!AssembleManager.instance.enableAssemble)
		{
			return;
		}

		_goldCost.text = _gold.ToString();
		_jewelCost.text = _jewel.ToString();
		_assembleCostPopup.SetActive(true);
	}

	public void AssembleGoldButton()
	{
		Pay(MoneyKind.Gold, _gold, "GoldErrorMessage");
	}

	public void AssembleJewelButton()
	{
		Pay(MoneyKind.Jewel, _jewel, "JewelErrorMessage");
	}

	public void CloseCostPopup()
	{
		SoundManager.instance.PlayButtonSound();
		_assembleCostPopup.SetActive(false);
	}

	/// <summary>The close button of the mix screen.</summary>
	public void CloseButton()
	{
		SoundManager.instance.PlayButtonSound();
		_mixGUI.CloseMixGUI();
	}

	/// <summary>Short of money the cost popup stays open, so the other currency can be chosen.</summary>
	void Pay(MoneyKind kind, int price, string shortMessageKey)
	{
		SoundManager.instance.PlayButtonSound();

		MoneySystem moneySystem = MoneySystem.instance;
		if (moneySystem.GetMoney(kind) < price)
		{
			MessageBox.instance.PlayMessageBox(TextLanguage.GetText(shortMessageKey), Color.white);
			return;
		}
		if (price > 0)
		{
			moneySystem.ConsumeMoney(kind, price);
		}

		_assembleCostPopup.SetActive(false);
		_assembleEffect.SetActive(true);
		StartCoroutine(AssembleAfterEffect());
	}

	IEnumerator AssembleAfterEffect()
	{
		yield return new WaitForSeconds(_assembleEffectTime);
		AssembleManager.instance.Assemble(FinishAssemble);
	}

	/// <summary>
	/// Stores the result in place of the main gear and removes the sub gears from the inventory
	/// (gears kept outside the saved inventory, with negative UIDs, stay).
	/// </summary>
	void FinishAssemble(PlaneInfo result)
	{
		PlaneInventory inventory = PlaneInventory.instance;
		List<PlaneInfo> subGears = SubGears();
		int[] subGearUIDs = new int[subGears.Count];
		for (int i = 0; i < subGears.Count; i++)
		{
			subGearUIDs[i] = inventory.PlaneInfoToUID(subGears[i]);
		}

		AssembleManager.instance.SetResultMainGear(result);
		inventory.DeletePlane(subGearUIDs);
		DailyMissionSystem.instance.dailyMission.AddPlayAssemble(1);

		_assembleEffect.SetActive(false);
		ClearSubGearCells();
		_mixGUI.ShowMixResult(result);
	}
}
