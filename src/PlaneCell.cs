/*
 * Fills one plane entry in a scrollable list from a PlaneInfo, covering sprites, labels, tint by
 * assemble count, skill slots and a small 3D model that PlaneManager hands back through a
 * callback. SetPlaneCell must run first, since the other members read the stored _planeInfo.
 * SetModel and SetModelBlack parent the returned model under the cell and keep one model per cell
 * in _obj. ChangePlaneModel swaps the flying player fighter and routes the choice through
 * PlaneListScrollView, which toggles the selection overlay.
 */
using UnityEngine;
using DuelX;

public class PlaneCell : MonoBehaviour
{
	public PlaneInfo _planeInfo;
	
	public UISprite _gearTypeIcon;
	
	public UISprite _gearGradeImg;
	
	public UILabel _assembleCountText;
	
	public UILabel _level;
	
	public UILabel _name;
	
	public SkillSlotInfoGUI _skillSlotInfoGUI;
	
	public GameObject _choiceGUI;
	
	public UISprite _outLineColorSprite;
	
	public UISprite classsprite;
	
	public GameObject _newImg;
	
	public GameObject _obj;
		
	public void SetPlaneCell(PlaneInfo planeInfo, UIDraggableCamera dragCam,bool isInventory,bool isBlack = false)
	{
		// A null plane leaves the cell untouched, including any earlier data and model.
		if(planeInfo == null) return;
		
		_planeInfo = planeInfo;
		
		classsprite.spriteName = "Class_"+_planeInfo.gearClass.ToString();
		
		_gearTypeIcon.spriteName = Calculator.GetGearTypeIconName(planeInfo);
		
		_outLineColorSprite.color = Calculator.GearAssembleCountToColor(_planeInfo.assembleCount);
		
		_gearTypeIcon.color = Calculator.GearAssembleCountToColor(planeInfo.assembleCount);

		_gearGradeImg.spriteName = Calculator.GearGradeSpriteNmae( planeInfo.assembleCount);
		
		_level.text = planeInfo.level.ToString();
		
		_name.text = TextLanguage.GetText(Calculator.TemplateIDToPrefabName(planeInfo.planeKind));
		
		_skillSlotInfoGUI.SetSkillSlot(planeInfo);
		
		_assembleCountText.text = planeInfo.assembleCount.ToString();
		
		// The model arrives through a callback, so it may be attached after this method returns;
		// isBlack picks the variant that also applies CollectionNotGearColorSetting.
		if(isBlack)
		{
			PlaneManager.instance.PlaneKindToPrefabInstance(planeInfo.planeKind,SetModelBlack);
		}
		else
		{
			PlaneManager.instance.PlaneKindToPrefabInstance(planeInfo.planeKind,SetModel);
		}
		
		UIDragCamera uiDrag = GetComponent<UIDragCamera>();
		
		if(uiDrag != null)
		uiDrag.draggableCamera = dragCam;
		
		// The new-plane badge is asked of PlaneInventory only for inventory cells; elsewhere it is
		// hidden.
		if(isInventory)
		{
			_newImg.SetActive(PlaneInventory.instance.ShowNewPlane(_planeInfo));
		}
		else
		{
			_newImg.SetActive(false);
		}
		

	}
		
	public PlaneInfo planeInfo{
		get{return _planeInfo;}
		set{_planeInfo = value;}
	}
	
	private void SetModel(GameObject obj)
	{
		Transform obj_trans = obj.transform;
		
		// Any earlier model on this cell is destroyed, but the object is kept if the same one is
		// handed back.
		if(_obj != null && _obj != obj) Destroy(_obj);
		_obj = obj;
		
		obj_trans.parent = transform;
		obj_trans.localPosition = new Vector3(-68f,10f,-200f);
		obj_trans.localEulerAngles = new Vector3(20,190,0);
		// This multiplies the model's existing local scale, so the same object passed in twice
		// shrinks again.
		obj_trans.localScale *= 0.2f;
	}
	
	private void SetModelBlack(GameObject obj)
	{
		Transform obj_trans = obj.transform;
		
		if(_obj != null && _obj != obj) Destroy(_obj);
		_obj = obj;
		
		obj_trans.parent = transform;
		obj_trans.localPosition = new Vector3(-68f,10f,-200f);
		obj_trans.localEulerAngles = new Vector3(20,190,0);
		obj_trans.localScale *= 0.2f;
		Calculator.CollectionNotGearColorSetting(obj);
	}
	
	public void SetChoiceState(bool state)
	{
		_choiceGUI.SetActive(state);
		UISprite sprite = GetComponent<UISprite>();
		if(state)
		{
			sprite.color = Color.white;
		}
		else
		{
			// Unselected cells drop to half alpha, while the selected one is fully opaque.
			sprite.color = new Color(1f,1f,1f,0.5f);
		}
	}
	
	public void ChangePlaneModel()
	{
		// Does nothing without a player, or when the player already flies this exact PlaneInfo
		// instance.
		if(!PlayFighterManager.instance.player || PlayFighterManager.instance.player.planeInfo == _planeInfo) return;
		
		Fighter lastFighter = PlayFighterManager.instance.player;
		// The new fighter spawns 20 units left of the camera, at a random height between -20 and
		// 20 and at the old fighter's depth, then flies toward where the old one was.
		Fighter currentFighter = PlaneManager.instance.CreatePlayerPlane(_planeInfo,new Vector3(CamControl.camControl._thisTrans.position.x - 20,UnityEngine.Random.Range(-20f, 20f),lastFighter.thisTrans.position.z), false);
		
		PlayFighterManager.instance.player = currentFighter;
		
		currentFighter.SetMoveTarget(lastFighter.thisTrans.position);
		
		lastFighter.CameraOutRemove();
		
		if(PlaneListScrollView._planeListScrollView != null)
		{
			PlaneListScrollView instance = PlaneListScrollView._planeListScrollView;
			
			// Assigning through the property also updates PlaneInventory's current plane and
			// raises changePlane.
			instance.currentChoicePlaneCell = this;
		}	
		
		CamControl.camControl.PlaneChageCam(currentFighter,1f);
	}
	
	private void OnPress(bool isDown)
	{
		// Camera control is off while the cell is held and back on when it is released.
		CamControl.camControl._controlEnable = !isDown;
	}
}
