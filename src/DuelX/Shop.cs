/*
 * Runs the gear shop as a game state. Enter registers it with PopupManager, lets ShopSystem reset
 * the day's offers if due, switches the NGUI camera to orthographic with the Gear layer shown, and
 * fills the slots from ShopSystem's plane list and bought flags; Exit reverses the camera changes.
 * Slots 0 to 3 always show their plane, while later slots stay locked until unlocked for gold.
 * Each dialog first hides the slot objects and passes ShowGearObject as a callback to show them
 * again, and purchases finish in BuyPopupClosed, which marks bought slots.
 */
using UnityEngine;
using P2;
using Brasavel;

namespace DuelX
{
    public class Shop : StateBase, IPopup
    {
        [Header("Label")]
        public UILabel _title;
        public UILabel _itemRefreshTime;
        public UILabel _todayRefreshTime;
        public UILabel _refresh;
        public UILabel _goldOpen;
        public UILabel _openGoldPrice;

        public ShopGearSlotGUI[] _gearSlotGUI;

        public GameObject _lockSprite;

        public PlaneBuyPopupGUI _buyPopupGUI;

        /// <summary>
        /// Gold cost of unlocking the extra slots, and the base jewel cost of a refresh.
        /// </summary>
        int _lockOpenPrice = 500;
        int _defaultRefreshPrice = 100;

        #region Popup
        public IPopup getInstance()
        {
            return this;
        }

        public void Close()
        {
            BackButton();
        }
        #endregion

        void OnEnable()
        {
            _title.text = TextLanguage.GetText("FriscaGearShop");
            _itemRefreshTime.text = string.Format("{0} :", TextLanguage.GetText("ItemRefreshTime"));
            _refresh.text = TextLanguage.GetText("Refresh");

            _openGoldPrice.text = _lockOpenPrice.ToString();
            _goldOpen.text = TextLanguage.GetText("GoldOpen");
        }

        public void SetRefreshTimeAndGUI(System.DateTime time)
        {
            // Hour and minute are passed as unpadded strings, so 9:05 supplies 9 and 5.
            _todayRefreshTime.text = string.Format(TextLanguage.GetText("ShopTodayRefreshTime"), time.Hour.ToString(), time.Minute.ToString());
        }

        public override void Enter()
        {
            PopupManager.getInstance.Push(this);

            gameObject.SetActive(true);

            SoundManager.instance.PlayBGMAndEffect(gameState);

            ShopSystem.instance.CheckToResetTodayPlanes(null);

            Camera nguiCam = CamControl.camControl.nguiCam;
            nguiCam.cullingMask |= 1 << LayerMask.NameToLayer("Gear");
            // Exit sets orthographic back to false and toggles the Gear bit off with XOR.
            nguiCam.orthographic = true;

            SetGearSlot();
        }

        public override void Exit()
        {
            Camera nguiCam = CamControl.camControl.nguiCam;
            nguiCam.cullingMask ^= 1 << LayerMask.NameToLayer("Gear");

            nguiCam.orthographic = false;

            for (int i = 0; i < _gearSlotGUI.Length; i++)
            {
                _gearSlotGUI[i].Exit();
            }

            gameObject.SetActive(false);
        }


        public override void Pause()
        {
            this.gameObject.SetActive(false);
        }

        public override void Resume()
        {
            this.gameObject.SetActive(true);
        }

        public void SetGearSlot()
        {
            ShopSystem instance = ShopSystem.instance;
            bool isLock = instance.isLock;

            System.Collections.Generic.List<PlaneInfo> planeInfos = instance.planeInfos;

            for (int i = 0; i < _gearSlotGUI.Length; i++)
            {
                // Each slot shown reads its entry in planeInfos and isBuyStates, so those lists
                // must cover that index.
                if (i < 4)
                {
                    _gearSlotGUI[i].SetGUI(planeInfos[i], instance.isBuyStates[i]);
                }
                else
                {
                    if (isLock)
                    {
                        _gearSlotGUI[i].SetLock();
                    }
                    else
                    {
                        _gearSlotGUI[i].SetGUI(planeInfos[i], instance.isBuyStates[i]);
                    }
                }
            }
            _lockSprite.SetActive(isLock);
        }

        public void BackButton()
        {
            PopupManager.getInstance.Pop();

            SoundManager.instance.PlayOneShotGUI(SoundManager.instance._button);

            StateBase.SwitchState(GameState.Main);
        }

        public void RefreshButton()
        {
            for (int i = 0; i < _gearSlotGUI.Length; i++)
            {
                // Slot objects stay hidden while the message box is open; Cancel restores them
                // through ShowGearObject.
                _gearSlotGUI[i].gameObject.SetActive(false);
            }
            int price = _defaultRefreshPrice;

            if(ShopSystem.instance.refreshCount > 0)
            {
                // The price doubles for each refresh already made: 100, then 200, 400 and 800 for
                // counts 0 to 3.
                for(int i = 0; i < ShopSystem.instance.refreshCount; i++)
                {
                    price *= 2;
                }
            }

            MessageBox.instance.YesNoPopup(string.Format(TextLanguage.GetText("RefreshMessage"), price), TextLanguage.GetText("Cancel"), TextLanguage.GetText("Identify"), ShowGearObject, RefreshYes, NGUIText.Alignment.Left, 25, "icon_exclamation");
        }

        void RefreshYes()
        {
            // Recomputed with the same rule as RefreshButton, so the amount charged matches the
            // amount shown.
            int price = _defaultRefreshPrice;

            if (ShopSystem.instance.refreshCount > 0)
            {
                for (int i = 0; i < ShopSystem.instance.refreshCount; i++)
                {
                    price *= 2;
                }
            }

            var msInstance = MoneySystem.instance;

            // The price is taken and the offers refreshed only with enough jewels; otherwise a
            // second popup offers to buy jewels, and either answer ends by restoring the slots.
            if (msInstance.GetMoney(MoneyKind.Jewel) >= price)
            {
                ShowGearObject();

                MoneySystem.instance.ConsumeMoney(MoneyKind.Jewel, price);
                ShopSystem.instance.Refresh();

                // Redraws every slot from the refreshed offer list.
                SetGearSlot();
            }
            else
            {
                MessageBox.instance.YesNoPopup(TextLanguage.GetText("JewelErrorMessage"), TextLanguage.GetText("Identify"), TextLanguage.GetText("AddJewel"), ShowGearObject, ShopAddJewel, NGUIText.Alignment.Left, 25, "icon_exclamation");
            }
        }

        void ShopAddJewel()
        {
            StateMainGUI.instance._shopExchange.ShowExchangeGUI(ExchangeUnitKind.Jewel, ShowGearObject);
        }

        public void LockOffButton()
        {
            // Below player level 35, only a notice with a confirm button is shown; confirming
            // restores the slots, and no gold is asked for.
            if(PlayerLevelExpData.instance.level < 35)
            {
                for (int i = 0; i < _gearSlotGUI.Length; i++)
                {
                    _gearSlotGUI[i].gameObject.SetActive(false);
                }

                MessageBox.instance.YesNoPopup(string.Format(TextLanguage.GetText("MsgPlayerLevelShort"), 35), string.Empty, TextLanguage.GetText("Identify"), null, ShowGearObject, NGUIText.Alignment.Left, 25, "icon_exclamation");
                return;
            }

            for (int i = 0; i < _gearSlotGUI.Length; i++)
            {
                _gearSlotGUI[i].gameObject.SetActive(false);
            }

            MessageBox.instance.YesNoPopup(TextLanguage.GetText("LockOffMessage"), TextLanguage.GetText("Cancel"), TextLanguage.GetText("Identify"), ShowGearObject, LockOffYes, NGUIText.Alignment.Left, 25, "icon_exclamation");
        }

        void LockOffYes()
        {
            var msInstance = MoneySystem.instance;

            if (msInstance.GetMoney(MoneyKind.Gold) >= _lockOpenPrice)
            {
                SoundManager.instance.PlayOneShotGUI(SoundManager.instance._shopGoldOpen);

                ShowGearObject();

                // The gold is spent and the shop's lock flag is cleared. Then only slots from
                // index 4 on are drawn, since the first four were already showing.
                msInstance.ConsumeMoney(MoneyKind.Gold, _lockOpenPrice);
                ShopSystem shopInstance = ShopSystem.instance;
                shopInstance.isLock = false;

                _lockSprite.SetActive(false);

                System.Collections.Generic.List<PlaneInfo> pList = ShopSystem.instance.planeInfos;
                for (int i = 4; i < _gearSlotGUI.Length; i++)
                {
                    _gearSlotGUI[i].SetGUI(pList[i], shopInstance.isBuyStates[i]);
                }
            }
            else
            {
                MessageBox.instance.YesNoPopup(TextLanguage.GetText("GoldErrorMessage"), TextLanguage.GetText("Identify"), TextLanguage.GetText("AddGold"), ShowGearObject, ShopAddGold, NGUIText.Alignment.Left, 25, "icon_exclamation");
            }
        }

        void ShopAddGold()
        {
            StateMainGUI.instance._shopExchange.ShowExchangeGUI(ExchangeUnitKind.Gold, ShowGearObject);
        }

        public void ChoiceGear(PlaneInfo planeInfo)
        {
            // Puts every slot into its locked appearance.
            for (int i = 0; i < _gearSlotGUI.Length; i++)
            {
                _gearSlotGUI[i].SetLock();
            }
        }

        public void BuyPopup(PlaneInfo planeInfo)
        {
            if (planeInfo == null)
                return;

            // Index of the slot holding this exact PlaneInfo reference; the last match wins, and 0
            // is used if none matches.
            int index = 0;

            for (int i = 0; i < _gearSlotGUI.Length; i++)
            {
                if (planeInfo == _gearSlotGUI[i]._planeInfo)
                {
                    index = i;
                }

                // All slots stay hidden while the buy popup is open.
                _gearSlotGUI[i].gameObject.SetActive(false);
            }
            _buyPopupGUI.SetGUI(planeInfo, index, BuyPopupClosed);
        }

        void ShowGearObject()
        {
            for (int i = 0; i < _gearSlotGUI.Length; i++)
            {
                _gearSlotGUI[i].gameObject.SetActive(true);
            }
        }

        void BuyPopupClosed()
        {
            for (int i = 0; i < _gearSlotGUI.Length; i++)
                _gearSlotGUI[i].gameObject.SetActive(true);

            ShopSystem shopInstance = ShopSystem.instance;

            for (int i = 0; i < _gearSlotGUI.Length; i++)
            {
                // Bought flags may have changed during the popup, so each bought slot gets its
                // bought display.
                if (shopInstance.isBuyStates[i])
                {
                    _gearSlotGUI[i].SetBoughtState();
                }
            }
        }
    }
}
