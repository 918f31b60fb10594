/*
 * Shows a popup for a gear reward and its 3D model. SetGUI pushes the popup, hides the main GUI,
 * pauses the current state, fills the labels and adds the Gear layer to the NGUI camera. It then
 * asks PlaneManager for the model instance, which SetModel parents and places. Close pops the
 * popup manager, destroys the model, toggles the Gear layer bit back, runs the optional callback
 * and restores the main GUI. Escape triggers Close except during a playing story scenario.
 */
using UnityEngine;
using DuelX;

public class RewardGearGUI : MonoBehaviour , IPopup {
	private static RewardGearGUI _instance;
	public GameObject _guiObj;
	public UILabel _explonation;
	public UISprite _gearType;
	public UILabel _gearName;
	public SkillSlotInfoGUI _skillSlotGUI;

	private GameObject _gearObj;
	private EventCall _closeEvent;
	
	void Start() {
		// The static instance is set only once Start has run; before that the property returns
		// null.
		_instance = this;
	}

	public IPopup getInstance() {
		return this;
	}

	void Update() {
		if( _guiObj.activeSelf == false ) {
			return;
		}
		if( Input.GetKeyUp( KeyCode.Escape ) ) {
			if( ScenarioManager.instance.isPlay && ScenarioManager.instance.currentMission.scenarioKind == ScenarioKind.Story ) {
				return;
			}
			Close();
		}
	}

	public static RewardGearGUI instance {
		get { return _instance; }
	}

	// 팝업 뜰 그위 아이템
	public void SetGUI( PlaneInfo planeInfo, EventCall callback ) {
		PopupManager.getInstance.Push( this );
		StateMainGUI.instance.ShowGUI( false );
		_closeEvent = callback;
		StateBase.currentState.Pause();
		_guiObj.SetActive( true );
		_explonation.text = TextLanguage.GetText( "AccumulateClear10" );
		_gearType.spriteName = Calculator.GetGearTypeIconName( planeInfo );
		_gearName.text = TextLanguage.GetText( Calculator.TemplateIDToPrefabName( planeInfo.planeKind ) );
		_skillSlotGUI.SetSkillSlot( planeInfo );
		// 카메라 기어 표시
		CamControl.camControl.nguiCam.cullingMask |= 1 << LayerMask.NameToLayer( "Gear" );
		// SetModel receives the created object, and _gearObj is set only when that callback runs.
		PlaneManager.instance.PlaneKindToPrefabInstance( planeInfo.planeKind, SetModel );
	}

	private void SetModel(GameObject obj) {
		_gearObj = obj;
		// Init Parent, Position, Scale
		Transform objTrans = obj.transform;
		objTrans.parent = transform;
		objTrans.localPosition = new Vector3( 0, -20f, -200 );
		objTrans.localEulerAngles = new Vector3( 20f, -155f, 0 );
		// Multiplying keeps the prefab's own proportions, so a scale of 1 becomes 0.4.
		objTrans.localScale *= 0.4f;

		// 부스터 이펙트 제거
		PlaneModel planeMode = obj.GetComponent<PlaneModel>();
		if( planeMode != null && planeMode._boosterEffects != null ) {
			planeMode._boosterEffects.gameObject.SetActive( false );
		}
	}

	public void Close() {
		PopupManager.getInstance.Pop();
		PopupManager.getInstance.Pop();
		Destroy( _gearObj );
		// XOR toggles the Gear bit, so it clears the bit set in SetGUI only when the two calls
		// pair one to one.
		CamControl.camControl.nguiCam.cullingMask ^= 1 << LayerMask.NameToLayer( "Gear" );
		if( _closeEvent != null ) {
			_closeEvent();
		}
		_guiObj.SetActive( false );
		StateMainGUI.instance.ShowGUI( true );
	}
}
