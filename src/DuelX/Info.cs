/*
 * Runs the hangar screen state, which shows the player's current plane, lets the user step through
 * owned planes, opens a gear list or detail view, and starts mixing. Enter spawns or reuses the
 * player fighter, aims the camera at it and fills the info GUI. The arrow buttons and the gear
 * list both go through ChangePlaneModel, which swaps the fighter and refreshes the arrows. The
 * object pushes itself onto the popup stack whenever it is enabled, and BackButton picks the next
 * state from beforeGameState. The gear views set the "Gear" layer bit on the NGUI camera's culling
 * mask when they open and flip it back with XOR when they close.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DuelX
{
    public class Info : StateBase, IPopup
    {
        [HeaderAttribute("Button Label")]
        public UILabel _titleLabel;

        public Camera _mainGUICam;
        public GameObject _scrollViewPrefab;

        public GearInfoGUI _gearInfoGUI;
        public GameObject _infoGUIAll;

        public MixGUI _mixGUI;
        public GameObject _mixButton;

        [Header("Left/Right Button")]
        public GameObject _left;
        public GameObject _right;

        [Header("New Gear Image")]
        public GameObject _newImg;

        public void OnEnable()
        {
            // Runs on every activation and also on the direct call from CloseGearListView, so the
            // same Info can be pushed more than once.
            PopupManager.getInstance.Push(this);
            _newImg.SetActive(PlaneInventory.instance.IsNewPlane());
        }

        public IPopup getInstance()
        {
            return this;
        }

        public void Close()
        {
            BackButton();
        }

        public override void Enter()
        {
            _titleLabel.text = TextLanguage.GetText("Hangar");
            gameObject.SetActive(true);

            _infoGUIAll.SetActive(true);

            // BackButton turns the mix button back on before it returns to PVP.
            if (beforeGameState == GameState.PVP)
                _mixButton.SetActive(false);

            CamControl.camControl.camMode = CamMode.TouchControl;
            BackgroundManager.instance.Reset(false, BackgroundKind.Map13, ObstacleKind.Null);

            var inst = PlayFighterManager.instance;
            //플레이 전투기가 있으면 해당 정보사용.
            CamControl.camControl.SetTarget(inst.player);
            // With no fighter yet, one is created at the origin from the current plane info; an
            // existing fighter is switched to the NonControl state.
            if (inst.player == null)
                inst.player = PlaneManager.instance.CreatePlayerPlane(PlaneInventory.instance.currentPlaneInfo, Vector3.zero, true);
            else
                inst.player.state = FighterState.NonControl;

            _infoGUIAll.SetActive(true);
            _gearInfoGUI.SetPlaneInfo(inst.player.planeInfo);
            var inven = PlaneInventory.instance;
            SetLeftRight(inven, inven.currentPlaneInfo);

            StateMainGUI.instance.ShowGUI(true);
        }

        public override void Exit()
        {
            PlaneInventory.instance.SetServerCurrentPlaneInfo(false);
            gameObject.SetActive(false);
            if (GearListView._gearListView != null)
                GearListView.instance.DestroyGUI();
        }

        public override void Pause()
        {
            gameObject.SetActive(false);
        }

        public override void Resume()
        {
            gameObject.SetActive(true);
        }

        public void BackButton()
        {
            PopupManager.getInstance.Pop();
            // A second pop clears a duplicate Info entry left by repeated OnEnable pushes.
            if (PopupManager.getInstance.GetTop() is Info)
                PopupManager.getInstance.Pop();
            SoundManager.instance.PlayOneShotGUI(SoundManager.instance._button);

            if (beforeGameState == GameState.PVP)
            {
                _mixButton.SetActive(true);
                SwitchState(GameState.PVP);
            }
            else if (beforeGameState == GameState.Play)
                SwitchState(GameState.ScenarioMap);
            else
                SwitchState(GameState.Main);
        }

        public void ViewButton()
        {
            _infoGUIAll.SetActive(!_infoGUIAll.activeSelf);
        }

        public void ShowPlaneListView()
        { 
            SoundManager.instance.PlayButtonSound();
            var inven = PlaneInventory.instance;
            _infoGUIAll.SetActive(false);
            // NameToLayer returns -1 for an unknown layer, and -1 & 31 = 31, so the shift count
            // always stays in the range 0 to 31.
            CamControl.camControl.nguiCam.cullingMask |= 1 << (LayerMask.NameToLayer("Gear") & 31);
            var gearView = GearListView.instance;
            gearView.ShowGearListGUI(inven.planes, new List<PlaneInfo>() { 
                                    PlayFighterManager.instance.player.planeInfo },
                                    ChangePlaneModel,
                                    CloseGearListView);
        }

        void CloseGearListView()
        {
            _infoGUIAll.SetActive(true);
            this.OnEnable();
            // XOR flips the Gear bit back. If the bit was already set before the list opened, this
            // clears it too.
            CamControl.camControl.nguiCam.cullingMask ^= 1 << (LayerMask.NameToLayer("Gear") & 31);
        }

        public void LeftButton()
        {
            SoundManager.instance.PlayOneShotGUI(SoundManager.instance._choiceGear);
            var inven = PlaneInventory.instance;
            // If the shown plane is at index 0, idx becomes -1 and nothing changes. A plane that
            // is not in the list gives -1 - 1 = -2, which is also ignored.
            var idx = inven.planeIndexList.IndexOf(inven.PlaneInfoToUID(_gearInfoGUI.planeInfo));
            idx--;
            if (idx >= 0)
                ChangePlaneModel(inven.IndexToPlaneInfo(idx));
        }

        public void RightButton()
        {
            SoundManager.instance.PlayOneShotGUI(SoundManager.instance._choiceGear);
            var inven = PlaneInventory.instance;
            // Unlike LeftButton, a plane that is missing from the list gives -1 + 1 = 0, which
            // switches to the first plane.
            var idx = inven.planeIndexList.IndexOf(inven.PlaneInfoToUID(_gearInfoGUI.planeInfo));
            idx++;
            if (idx < inven.planeIndexList.Count)
                ChangePlaneModel(inven.IndexToPlaneInfo(idx));
        }

        public void ChangePlaneModel(PlaneInfo planeInfo)
        {
            var inst = PlayFighterManager.instance;
            // Unity's bool check on player also treats a destroyed fighter as missing. Choosing
            // the plane already shown returns early, so no duplicate fighter is spawned.
            if (!inst.player || inst.player.planeInfo == planeInfo)
                return;

            var inven = PlaneInventory.instance;
            inven.currentPlaneInfo = planeInfo;
            var oldF = inst.player;
            // The new fighter spawns 20 units left of the camera's x, at a random y between -20
            // and 20, and at the old fighter's z. It then flies to the old fighter's position
            // while the old one is removed.
            var newF = PlaneManager.instance.CreatePlayerPlane(planeInfo, new Vector3(CamControl.camControl._thisTrans.position.x - 20, UnityEngine.Random.Range(-20f, 20f), oldF.thisTrans.position.z), false);
            inst.player = newF;

            newF.SetMoveTarget(oldF.thisTrans.position);
            oldF.CameraOutRemove();

            CamControl.camControl.PlaneChageCam(newF, 1);     // 비행기 변경 카메라   

            _gearInfoGUI.SetPlaneInfo(planeInfo);
            SetLeftRight(inven, planeInfo);
        }

        void SetLeftRight(PlaneInventory inven, PlaneInfo currentPlaneInfo)
        {
            // With planes [A,B,C], index 1 shows both arrows. With a single plane, index 0 matches
            // the first branch, so the right arrow stays visible. An index of -1 shows both
            // arrows.
            var idx = inven.planeIndexList.IndexOf(inven.PlaneInfoToUID(currentPlaneInfo));
            if (idx == 0)
            {
                _left.SetActive(false);
                _right.SetActive(true);
            }
            else if (idx == inven.planeIndexList.Count - 1)
            {
                _left.SetActive(true);
                _right.SetActive(false);
            }
            else
            {
                _left.SetActive(true);
                _right.SetActive(true);
            }
        }

        public void MixButton()
        {
            SoundManager.instance.PlayButtonSound();
            // Mixing goes ahead only when the plane is level 10, or when mission "117" is active
            // and playing. Otherwise a message box appears, the scroll view is hidden while it is
            // open, and the scroll view is restored in the box's callback.
            if (_gearInfoGUI.planeInfo.level != 10 && !(ScenarioManager.instance.currentMissionID == "117" && ScenarioManager.instance.isPlay))
            {
                if (PlaneListScrollView._planeListScrollView != null) PlaneListScrollView._planeListScrollView.gameObject.SetActive(false);
                MessageBox.instance.YesNoPopup(TextLanguage.GetText("MsgGearLevelShort"), string.Empty, TextLanguage.GetText("Identify"), null, () =>
                {
                    if (PlaneListScrollView._planeListScrollView != null) PlaneListScrollView._planeListScrollView.gameObject.SetActive(true);
                }, NGUIText.Alignment.Left, 25, "icon_exclamation");
                return;
            }

            _mixGUI.ShowMixGUI(_gearInfoGUI.planeInfo);
        }

		public void ShowDetailGearInfo()
		{
			// The detail GUI is parented under this object's parent. CloseGearDetailInfo undoes
			// the mask bit and shows the scroll view again.
			CamControl.camControl.nguiCam.cullingMask |= 1 << (LayerMask.NameToLayer("Gear") & 31);

			if (PlaneListScrollView._planeListScrollView != null) PlaneListScrollView._planeListScrollView.gameObject.SetActive(false);
			DetailGearInfoGUI.SetDetailGearInfoGUI(PlayFighterManager.instance.player.planeInfo,
													transform.parent,
													true,
													CloseGearDetailInfo);
		}

        void CloseGearDetailInfo()
        {
            CamControl.camControl.nguiCam.cullingMask ^= 1 << (LayerMask.NameToLayer("Gear") & 31);
            if (PlaneListScrollView._planeListScrollView != null) PlaneListScrollView._planeListScrollView.gameObject.SetActive(true);
        }
    }
}
