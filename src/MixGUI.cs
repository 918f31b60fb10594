// The game's own gear-mix (assemble) screen of the hangar: the main gear view with its two sub-gear slots, and the result view.
using UnityEngine;
using DuelX;

/// <summary>
/// Opened by Info.MixButton for the plane shown in the hangar. The main gear view picks the two
/// sub gears and assembles; the result view then shows the assembled gear until it is closed, and
/// the screen goes on with that gear as its main gear.
/// </summary>
public class MixGUI : MonoBehaviour, IPopup
{
	public MixMainGearView _mainGearView;
	public GameObject _mixResultView;
	public UILabel _resultName;
	public UILabel _resultAssembleCount;
	public UISprite _resultGradeImg;
	public StatValueGUI _resultStat;

	private bool _isShow;

	/// <summary>The screen stays hidden until ShowMixGUI opens it.</summary>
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
		CloseMixGUI();
	}

	public void ShowMixGUI(PlaneInfo planeInfo)
	{
		_isShow = true;
		PopupManager.getInstance.Push(this);
		gameObject.SetActive(true);
		SoundManager.instance.PlayOneShotGUI(SoundManager.instance._popupView);

		_mixResultView.SetActive(false);
		_mainGearView.gameObject.SetActive(true);

		AssembleManager.instance.SetMainGear(planeInfo);
		_mainGearView.SetMainGear(this, planeInfo);
	}

	public void CloseMixGUI()
	{
		if (!_isShow)
		{
			return;
		}
		_isShow = false;
		PopupManager.getInstance.Pop();

		_mainGearView.CloseGUI();
		_mixResultView.SetActive(false);
		gameObject.SetActive(false);
	}

	/// <summary>Shows the assembled gear; the hangar panel shows it too from now on.</summary>
	public void ShowMixResult(PlaneInfo result)
	{
		SoundManager.instance.PlayOneShotGUI(SoundManager.instance._popupView);
		_mixResultView.SetActive(true);

		_resultName.text = TextLanguage.GetText(Calculator.TemplateIDToPrefabName(result.planeKind));
		_resultAssembleCount.text = result.assembleCount.ToString();
		_resultGradeImg.spriteName = Calculator.GearGradeSpriteNmae(result.assembleCount);
		_resultStat.SetPlaneStat(new PlaneStat(result.totalHp, result.totalSp, result.totalMissileMinimum, result.totalWorkmanshipBonus,
			result.totalMissileFullCount, result.totalImportBonus, result.totalSkillCoolTimeBonus, result.totalExpBonus));

		Info info = StateBase.currentState as Info;
		if (info != null)
		{
			info._gearInfoGUI.SetPlaneInfo(result);
		}
	}

	/// <summary>Result view's close button: back to the main gear view, with the assembled gear as main gear.</summary>
	public void CloseMixResult()
	{
		SoundManager.instance.PlayButtonSound();
		_mixResultView.SetActive(false);

		PlaneInfo result = AssembleManager.instance.resultGear;
		if (result != null)
		{
			AssembleManager.instance.SetMainGear(result);
			_mainGearView.SetMainGear(this, result);
		}
	}
}
