/*
 * Shows one chosen sub gear in a mix screen, starting from an empty placeholder. SetSelectGear
 * accepts only a gear whose level is exactly 10. Otherwise it hides the ancestor three levels up
 * and shows a message, and the message's callback shows that ancestor again. An accepted gear
 * fills the cell's sprites and labels, requests its 3D model, and tells the MixMainGearView two
 * levels up that selection is done. The model arrives through the SetModel callback and is placed
 * toward the UI camera. CloseGUI destroys that model by name and clears the stored gear.
 */
using UnityEngine;
using System;

public class MixSubGearCellGUI : MonoBehaviour {

	public GameObject 	_emptyGUI;
	public GameObject 	_planeCellGUI;

	public UILabel 		_pleaseChoiceGear;

	public UISprite		_gearTypeIcon;

	public UISprite 	_gearClass;

	public UISprite 	_gearGradeImg;

	public UILabel 		_assembleCountText;
	public UILabel 		_level;
	public UILabel 		_name;

	public SkillSlotInfoGUI _skillSlotInfoGUI;

	public UISprite 	_outLineColorSprite;

	public Transform 	_assembleEffect;

	/// <summary>
	/// Backing field for the planeInfo property; null means no gear is shown, so the next
	/// SetPlaneCell skips destroying a model.
	/// </summary>
	private PlaneInfo	_planeInfo;

	[System.NonSerialized]
	public GameObject	_planeModel;

	public void Init()
	{
		_emptyGUI.SetActive(true);
		_planeCellGUI.SetActive(false);
		_pleaseChoiceGear.text = TextLanguage.GetText("PleaseChoiceGear");
	}

	public void SetSelectGear(PlaneInfo planeInfo)
	{
		// Only level 10 passes, e.g. a level 9 gear is refused and the message is formatted with
		// 10.
		if(planeInfo.level != 10)
		{
			transform.parent.parent.parent.gameObject.SetActive(false);
			MessageBox.instance.PlayMessageBox(string.Format(TextLanguage.GetText("MsgPlayerLevelShort"), 10), Color.white, delegate() {
				transform.parent.parent.parent.gameObject.SetActive(true);
			});
		}

		else
		{
			_emptyGUI.SetActive(false);
			_planeCellGUI.SetActive(true);
			SetPlaneCell(planeInfo);

			transform.parent.parent.GetComponent<MixMainGearView>().SelectFinishSubGear();
		}
	}

	public void SetPlaneCell(PlaneInfo planeInfo)
	{
		if(planeInfo == null) { return; }

		// A previous gear means a model was requested for it, so that model is destroyed before a
		// new one is requested.
		if(_planeInfo != null)
		{
			Destroy(_planeModel);
		}
		_planeInfo = planeInfo;

		_gearClass.spriteName = "Class_"+_planeInfo.gearClass.ToString();
		_gearTypeIcon.spriteName = Calculator.GetGearTypeIconName(planeInfo);
		_outLineColorSprite.color = Calculator.GearAssembleCountToColor(_planeInfo.assembleCount);
		
		_gearTypeIcon.color = Calculator.GearAssembleCountToColor(planeInfo.assembleCount);
		_gearGradeImg.spriteName = Calculator.GearGradeSpriteNmae(planeInfo.assembleCount);
		_level.text = planeInfo.level.ToString();
		_name.text = TextLanguage.GetText(Calculator.TemplateIDToPrefabName(planeInfo.planeKind));

		_skillSlotInfoGUI.SetSkillSlot(planeInfo);
		_assembleCountText.text = planeInfo.assembleCount.ToString();

		// The model arrives asynchronously through SetModel, which stores it in _planeModel.
		PlaneManager.instance.PlaneKindToPrefabInstance(planeInfo.planeKind, new EventGameObjectResult(SetModel));
	}

	void SetModel(GameObject obj)
	{
		_planeModel = obj;
		var tr = obj.transform;
		tr.parent = transform;
		tr.localPosition = Vector3.zero;

		// Moves the model 0.2 units from its parent origin toward the camera, then a further 0.2
		// to the left in world x, so it is drawn in front of the cell.
		var cameraPos = DuelX.CamControl.camControl.nguiCam.transform.position;
		var forwardPos = (cameraPos - tr.position).normalized * 0.2f;
		forwardPos.x -= 0.2f;
			
		tr.position = tr.position + forwardPos;
		tr.localEulerAngles = new Vector3(20f, 220f, 0);
		tr.localScale *= 0.2f;

		_assembleEffect.position = tr.position;
		// The assemble effect starts at the model and is pushed another 0.2 units toward the
		// camera, so it sits in front of the model.
		_assembleEffect.position = _assembleEffect.position + (cameraPos - tr.position).normalized * 0.2f;
	}

	public void CloseGUI()
	{
		// Finds the model by its instantiated name, "<prefab name>(Clone)", as a child of this
		// cell, and reads the gear through the planeInfo property before it is cleared below.
		if(_planeCellGUI.gameObject.activeSelf)
			Destroy(transform.FindChild(string.Format("{0}(Clone)", Calculator.TemplateIDToPrefabName(planeInfo.planeKind))).gameObject);

		_planeInfo = null;
	}

	public PlaneInfo planeInfo
	{
		get{ return _planeInfo;}
	}
}
