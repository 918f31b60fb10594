/*
 * Runs the end-of-stage result popup. A coroutine pauses the current game state, waits, fills the
 * panel, and grants the rewards found in a string-keyed dictionary: a gear model, consumable
 * items, gold, jewels, experience and workmanship. PVP results and successful stages share the
 * same reward steps, while a failure only blanks the reward slots. It then updates daily-mission
 * counters, may play a video ad based on a stored counter, advances the next mission on success,
 * and reveals navigation buttons. Each of the three button handlers pops the popup, destroys
 * displayed gear models, hides the view and resumes the paused state, so SetResultView must run
 * before them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//플레이 결과창
public class PlayResultView : MonoBehaviour, IPopup
{
    /// <summary>
    /// Backing field for Instance; it is set only in Start, so Instance is null until this
    /// component's Start has run.
    /// </summary>
    private static PlayResultView _instacne;
    public static PlayResultView Instance
    {
        get { return _instacne; }
    }

    /// <summary>
    /// Root panel of the result window; Update and Close check its active state to ignore input
    /// while the window is hidden.
    /// </summary>
    public GameObject _view;
    public UILabel _title;		//타이틀
    public UISprite _polyBackground;	//백그라운드 (성공실패에 따른 색상변경)
    public StarScoreGUI _starScore;		//별점
    public UILabel _time;	//시간
    public UILabel _score;//점수

    /// <summary>
    /// Receivers of the final workmanship and experience totals; SetResultExp on each also takes a
    /// callback, which is used to reveal the matching ad button.
    /// </summary>
    public WorkmanshipResultView _workmanship;
    public ExpResultView _levelExp;

    public UILabel _timeText;	//시간
    public UILabel _scoreText;//점수
    public UILabel _workmanshipText;
    public UILabel _levelText;

    /// <summary>
    /// Parallel arrays filled with one shared running slot index. Every clearing loop is bounded by
    /// _rewardSlots.Length, so the count and info label arrays must be at least as long. Slot 0
    /// also hosts the 3D gear model placed by SetModel.
    /// </summary>
    public UISprite[] _rewardSlots;	//기어, 아이템 슬롯
    public UILabel[] _rewardCountLabels;	//아이템 갯수
    public UILabel[] _itemInfoLabels;	//아이템 효과
    public UILabel _rewardStagetext;

    /// <summary>
    /// These buttons are hidden at the start of each SetResultView run and are only revealed later
    /// if the base reward they refer to is nonzero.
    /// </summary>
    [Header("x2 Ads")]
    [Space]
    public GameObject _expAds;
    public GameObject _workmanshipAds;

    /// <summary>
    /// Base experience and workmanship from the reward dictionary, before any item or gear bonus.
    /// They are reset to zero on each run and decide whether ad buttons appear and whether the
    /// final delay runs. They are also the amounts sent again after a rewarded video. Example: Exp
    /// "100" with a 50% item shows a total of 150, but _expValue stays 100.
    /// </summary>
    double _expValue;
    double _workmanshipValue;

    /// <summary>
    /// Gear models created for display. NextButton, PlayButton and InfoButton destroy them, and
    /// clear the Gear culling bit, only when this list is nonempty.
    /// </summary>
    List<GameObject> _displayObj = new List<GameObject>();

    /// <summary>
    /// Satisfies IPopup by returning this component, so PopupManager can track it.
    /// </summary>
    public IPopup getInstance()
    {
        return this;
    }

    /// <summary>
    /// Registers the singleton; a later instance's Start would replace this reference.
    /// </summary>
    void Start()
    {
        _instacne = this;
    }

    //연출 + 보상 아이템, 기어, 경험치, 에너지 지급
    public IEnumerator SetResultView(bool isSuccess, int score, int starScore, string time, Dictionary<string, object> reward)
    {
        // Registers the popup and pauses the running state before the two-second wait. The button
        // handlers undo both by popping and calling Resume, so one of them must run for play to
        // continue.
        PopupManager.getInstance.Push(this);

        DuelX.StateBase.currentState.Pause();

        yield return new WaitForSeconds(2);

        // The value fields and ad buttons are reset after activation, so a previous result cannot
        // leak into this one.
        _view.SetActive(true);

        _timeText.text = TextLanguage.GetText("Time");
        _scoreText.text = TextLanguage.GetText("Score");
        _workmanshipText.text = TextLanguage.GetText("GearLevel");
        _levelText.text = TextLanguage.GetText("Level");
        // The stage label uses the scenario manager's display name, not the numeric mission ID.
        _rewardStagetext.text = "Stage " + ScenarioManager.instance._scenarioNumberName;
        _workmanshipValue = 0f;
        _expValue = 0f;
        _expAds.SetActive(false);
        _workmanshipAds.SetActive(false);

        PlayFighterManager fighterMgr = PlayFighterManager.instance;
        PlaneInventory inven = PlaneInventory.instance;

        // Running totals for this result. They stay zero on failure, which keeps the ad buttons
        // hidden and skips the final delay.
        double exp = 0;
        double workmanship = 0;

        // The three navigation buttons are looked up by child path and stay hidden until the end
        // of the coroutine, so the player cannot leave while rewards are still being granted.
        GameObject infoBtn = transform.FindChild("PlayResult/InfotBotton").gameObject;
        GameObject restartBtn = transform.FindChild("PlayResult/RestartBotton").gameObject;
        GameObject nextBtn = transform.FindChild("PlayResult/NextBotton").gameObject;

        infoBtn.SetActive(false);
        restartBtn.SetActive(false);
        nextBtn.SetActive(false);

        //PVP는 보유재화들 소모없이 킬수로 획득함
        if (ScenarioManager.instance.currentMission.scenarioKind == ScenarioKind.PVP)
        {
            SoundManager.instance.PlayOneShotGUI(SoundManager.instance._pvpResult);

            _title.text = TextLanguage.GetText("PVPResult");

            // PVP shows the kill count as the star score; the starScore argument is used only for
            // non-PVP results.
            _starScore.SetStarScore(fighterMgr.playerPlayInfo.killCount);

            //PVP 식량 소모
            int scenarioID = int.Parse(ScenarioManager.instance.currentMissionID);
            // Fuel is spent only for non-Mission stages with an ID below 113, or for any stage
            // with an ID of 127 or more. PVP always spends exactly 1. The success branch below
            // spends the level's NeedFuel amount for story missions.
            if ((ScenarioManager.instance.currentMission.scenarioKind != ScenarioKind.Mission && scenarioID < 113) || scenarioID >= 127)
                FuelSystem.instance.ConsumePlayCount(1);

            _title.effectColor = new Color(0.6784314f, 0.3019608f, 0f, 1f);
            _polyBackground.color = new Color(1f, 1f, 1f, 0.13333334f);


            // Index of the next free reward slot. Each granted reward takes one slot, in a fixed
            // order: gear, the item kinds in the order below, gold, then jewel.
            int setSlotIndex = 0;
            // A gear reward always lands in slot 0 because it is checked first. Its sprite and
            // labels are blanked so the 3D model from SetModel shows there instead.
            if (reward.ContainsKey("Gear1"))
            {
                _rewardSlots[setSlotIndex].spriteName = string.Empty;
                _rewardCountLabels[setSlotIndex].text = string.Empty;
                _itemInfoLabels[setSlotIndex].text = string.Empty;

                // Builds a PlaneInfo from the template found by the numeric Gear1 ID and applies
                // an optional GearClass. It then stores the result in the inventory and requests a
                // prefab instance, with SetModel as the callback that receives it.
                PlaneInfo rewPlaneInfo = new PlaneInfo(PlaneManager.instance.GetPlaneInfo(int.Parse((string)reward["Gear1"])));
                if (reward.ContainsKey("GearClass"))
                {
                    rewPlaneInfo.SetGearClass((GearClass)(int.Parse((string)reward["GearClass"])));
                }

                inven.AddPlane(rewPlaneInfo);

                PlaneManager.instance.PlaneKindToPrefabInstance(rewPlaneInfo.planeKind, SetModel);

                // Adds the Gear layer to the UI camera's culling mask so the model is rendered;
                // the button handlers later toggle the bit with XOR.
                DuelX.CamControl.camControl.nguiCam.cullingMask |= 1 << LayerMask.NameToLayer("Gear");
                setSlotIndex++;
            }

            // Item blocks write at setSlotIndex without a range check, so the slot arrays need
            // room for every item key the dictionary may hold at once. Every value must be a
            // string holding an integer; otherwise the cast or int.Parse throws.
            if (reward.ContainsKey("WorkmanshipItem"))
            {
                NewItemKind itemKind = Calculator.ToNewItemKind(ItemKind.WorkmanshipItem);
                _rewardSlots[setSlotIndex].spriteName = "item_WorkmanshipItem";
                int count = int.Parse((string)reward["WorkmanshipItem"]);
                _rewardCountLabels[setSlotIndex].text = count.ToString();
                ItemManager.instance.AddItemCount(itemKind, count);
                // The info label text is fixed per item kind and does not depend on the count.
                _itemInfoLabels[setSlotIndex].text = "+100%";
                setSlotIndex++;
            }
            if (reward.ContainsKey("ImportItem"))
            {
                NewItemKind itemKind = Calculator.ToNewItemKind(ItemKind.ImportItem);
                _rewardSlots[setSlotIndex].spriteName = "item_ExpItem";
                int count = int.Parse((string)reward["ImportItem"]);
                _rewardCountLabels[setSlotIndex].text = count.ToString();
                ItemManager.instance.AddItemCount(itemKind, count);
                _itemInfoLabels[setSlotIndex].text = "+70%";
                setSlotIndex++;
            }
            if (reward.ContainsKey("ExpItem"))
            {
                NewItemKind itemKind = Calculator.ToNewItemKind(ItemKind.ExpItem);
                _rewardSlots[setSlotIndex].spriteName = "item_ExpItem";
                int count = int.Parse((string)reward["ExpItem"]);
                _rewardCountLabels[setSlotIndex].text = count.ToString();
                ItemManager.instance.AddItemCount(itemKind, count);
                _itemInfoLabels[setSlotIndex].text = "+100%";
                setSlotIndex++;
            }
            if (reward.ContainsKey("AttackSkillItem"))
            {
                NewItemKind itemKind = Calculator.ToNewItemKind(ItemKind.AttackSkillItem);
                _rewardSlots[setSlotIndex].spriteName = "item_ExpItem";
                int count = int.Parse((string)reward["AttackSkillItem"]);
                _rewardCountLabels[setSlotIndex].text = count.ToString();
                ItemManager.instance.AddItemCount(itemKind, count);
                _itemInfoLabels[setSlotIndex].text = "+200%";
                setSlotIndex++;
            }
            if (reward.ContainsKey("DefenceSkillItem"))
            {
                NewItemKind itemKind = Calculator.ToNewItemKind(ItemKind.DefenceSkillItem);
                _rewardSlots[setSlotIndex].spriteName = "item_WorkmanshipItem";
                int count = int.Parse((string)reward["DefenceSkillItem"]);
                _rewardCountLabels[setSlotIndex].text = count.ToString();
                ItemManager.instance.AddItemCount(itemKind, count);
                _itemInfoLabels[setSlotIndex].text = "+200%";
                setSlotIndex++;
            }
            if (reward.ContainsKey("HPItem"))
            {
                NewItemKind itemKind = Calculator.ToNewItemKind(ItemKind.HPItem);
                _rewardSlots[setSlotIndex].spriteName = "item_WorkmanshipItem";
                int count = int.Parse((string)reward["HPItem"]);
                _rewardCountLabels[setSlotIndex].text = count.ToString();
                ItemManager.instance.AddItemCount(itemKind, count);
                _itemInfoLabels[setSlotIndex].text = "+50%";
                setSlotIndex++;
            }
            if (reward.ContainsKey("SPItem"))
            {
                NewItemKind itemKind = Calculator.ToNewItemKind(ItemKind.SPItem);
                _rewardSlots[setSlotIndex].spriteName = "item_ExpItem";
                int count = int.Parse((string)reward["SPItem"]);
                _rewardCountLabels[setSlotIndex].text = count.ToString();
                ItemManager.instance.AddItemCount(itemKind, count);
                _itemInfoLabels[setSlotIndex].text = "+50%";
                setSlotIndex++;
            }
            if (reward.ContainsKey("ShieldItem"))
            {
                NewItemKind itemKind = Calculator.ToNewItemKind(ItemKind.ShieldItem);
                _rewardSlots[setSlotIndex].spriteName = "item_WorkmanshipItem";
                int count = int.Parse((string)reward["ShieldItem"]);
                _rewardCountLabels[setSlotIndex].text = count.ToString();
                ItemManager.instance.AddItemCount(itemKind, count);
                _itemInfoLabels[setSlotIndex].text = "+70%";
                setSlotIndex++;
            }

            // Gold is raised by the current plane's import bonus as a percentage, truncated to
            // int. Example: Gold "200" with totalImportBonus 15 gives (int)(200*15*0.01) = 30, so
            // 230 is added and displayed.
            int gold = 0;
            if (reward.ContainsKey("Gold"))
            {
                gold += int.Parse((string)reward["Gold"]);
            }

            if (gold > 0)
            {
                int goldBonus = 0;
                goldBonus += (int)((float)gold * inven.currentPlaneInfo.totalImportBonus * 0.01f);
                gold += goldBonus;

                // Gold and jewels are granted even when no slot is left to show them; only the
                // display is skipped.
                if (setSlotIndex < _rewardSlots.Length)
                {
                    _rewardSlots[setSlotIndex].spriteName = "money";
                    _rewardCountLabels[setSlotIndex].text = gold.ToString();
                    _itemInfoLabels[setSlotIndex].text = string.Empty;
                }
                MoneySystem.instance.AddMoney(MoneyKind.Gold, gold);
                setSlotIndex++;
            }

            int jewel = 0;
            if (reward.ContainsKey("Jewel"))
            {
                jewel = int.Parse((string)reward["Jewel"]);
                if (setSlotIndex < _rewardSlots.Length)
                {
                    _rewardSlots[setSlotIndex].spriteName = "gem";
                    _rewardCountLabels[setSlotIndex].text = jewel.ToString();
                    _itemInfoLabels[setSlotIndex].text = string.Empty;
                }
                MoneySystem.instance.AddMoney(MoneyKind.Jewel, jewel);
                setSlotIndex++;
            }

            // Blanks every slot past the last used one, so entries from an earlier result are not
            // shown.
            if (setSlotIndex < _rewardSlots.Length)
            {
                for (int i = setSlotIndex; i < _rewardSlots.Length; i++)
                {
                    _rewardSlots[i].spriteName = string.Empty;
                    _rewardCountLabels[i].text = string.Empty;
                    _itemInfoLabels[i].text = string.Empty;
                }
            }

            // Exp is parsed as an int but held as a double; _expValue keeps this base amount.
            if (reward.ContainsKey("Exp"))
            {
                exp += int.Parse((string)reward["Exp"]);
                _expValue = exp;
            }

            // Each active experience item adds a share of the base exp, and the gear adds
            // totalExpBonus percent; the shares add together rather than compound. Example: base
            // 100 with Exp50 and Exp100 active and totalExpBonus 10 gives 50+100+10 = 160, so exp
            // becomes 260.
            double expBonus = 0;
            //경험치 아이템
            if (fighterMgr.playerPlayInfo.enableItem(NewItemKind.Exp50))
            {
                expBonus += exp * 0.5;
            }
            if (fighterMgr.playerPlayInfo.enableItem(NewItemKind.Exp70))
            {
                expBonus += exp * 0.7;
            }
            if (fighterMgr.playerPlayInfo.enableItem(NewItemKind.Exp100))
            {
                expBonus += exp;
            }
            if (fighterMgr.playerPlayInfo.enableItem(NewItemKind.Exp200))
            {
                expBonus += exp * 2;
            }
            //경험치 기어
            expBonus += exp * inven.currentPlaneInfo.totalExpBonus * 0.01f;
            exp += expBonus;

            if (reward.ContainsKey("Workmanship"))
            {
                workmanship += int.Parse((string)reward["Workmanship"]);
                _workmanshipValue = workmanship;
            }

            // Outside Mission stages, the bonus starts from the workmanship earned during play.
            // Item and gear percentages of the base are then added, and the sum is truncated
            // before being added. Example: base 40, play workmanship 12, Workmanship50 active,
            // totalWorkmanshipBonus 5 gives 12+20+2 = 34, for a total of 74.
            double workmanshipBonus = 0;
            if (ScenarioManager.instance.currentMission.scenarioKind != ScenarioKind.Mission)
                workmanshipBonus = fighterMgr.playerPlayInfo._workmanship;

            if (fighterMgr.playerPlayInfo.enableItem(NewItemKind.Workmanship50))
            {
                workmanshipBonus += workmanship * 0.5;
            }
            if (fighterMgr.playerPlayInfo.enableItem(NewItemKind.Workmanship70))
            {
                workmanshipBonus += workmanship * 0.7;
            }
            if (fighterMgr.playerPlayInfo.enableItem(NewItemKind.Workmanship100))
            {
                workmanshipBonus += workmanship;
            }
            if (fighterMgr.playerPlayInfo.enableItem(NewItemKind.Workmanship200))
            {
                workmanshipBonus += workmanship * 2;
            }

            workmanshipBonus += (float)workmanship * inven.currentPlaneInfo.totalWorkmanshipBonus * 0.01f;
            workmanship += (int)workmanshipBonus;
        }
        else
        {
            // In non-PVP results, a success repeats the PVP reward steps, while a failure grants
            // nothing and only recolors the panel and blanks every slot.
            _title.text = TextLanguage.GetText(isSuccess ? "Complete" : "Fail");
            if (isSuccess)
            {
                SoundManager.instance.PlayOneShotGUI(SoundManager.instance._missionSuccess);

                //성공 식량 소모
                int scenarioID = int.Parse(ScenarioManager.instance.currentMissionID);
                // Story missions (below 113, and 127 on) spend the current mission level's fuel;
                // lessons spend none.
                if ((ScenarioManager.instance.currentMission.scenarioKind == ScenarioKind.Mission && scenarioID < 113) || scenarioID >= 127)
                    FuelSystem.instance.ConsumePlayCount(MissionLevelSystem.instance.NeedFuel(MissionLevelSystem.instance.currentMissionLevel));

                _title.effectColor = new Color(0.6784314f, 0.3019608f, 0f, 1f);
                _polyBackground.color = new Color(1f, 1f, 1f, 0.13333334f);


                // From here on, the success steps match the PVP branch line for line; the branches
                // differ only in the sound and fuel rules above.
                int setSlotIndex = 0;
                if (reward.ContainsKey("Gear1"))
                {
                    _rewardSlots[setSlotIndex].spriteName = string.Empty;
                    _rewardCountLabels[setSlotIndex].text = string.Empty;
                    _itemInfoLabels[setSlotIndex].text = string.Empty;

                    PlaneInfo rewPlaneInfo = new PlaneInfo(PlaneManager.instance.GetPlaneInfo(int.Parse((string)reward["Gear1"])));
                    if (reward.ContainsKey("GearClass"))
                    {
                        rewPlaneInfo.SetGearClass((GearClass)(int.Parse((string)reward["GearClass"])));
                    }

                    inven.AddPlane(rewPlaneInfo);

                    PlaneManager.instance.PlaneKindToPrefabInstance(rewPlaneInfo.planeKind, SetModel);

                    DuelX.CamControl.camControl.nguiCam.cullingMask |= 1 << LayerMask.NameToLayer("Gear");
                    setSlotIndex++;
                }

                if (reward.ContainsKey("WorkmanshipItem"))
                {
                    NewItemKind itemKind = Calculator.ToNewItemKind(ItemKind.WorkmanshipItem);
                    _rewardSlots[setSlotIndex].spriteName = "item_WorkmanshipItem";
                    int count = int.Parse((string)reward["WorkmanshipItem"]);
                    _rewardCountLabels[setSlotIndex].text = count.ToString();
                    ItemManager.instance.AddItemCount(itemKind, count);
                    _itemInfoLabels[setSlotIndex].text = "+100%";
                    setSlotIndex++;
                }
                if (reward.ContainsKey("ImportItem"))
                {
                    NewItemKind itemKind = Calculator.ToNewItemKind(ItemKind.ImportItem);
                    _rewardSlots[setSlotIndex].spriteName = "item_ExpItem";
                    int count = int.Parse((string)reward["ImportItem"]);
                    _rewardCountLabels[setSlotIndex].text = count.ToString();
                    ItemManager.instance.AddItemCount(itemKind, count);
                    _itemInfoLabels[setSlotIndex].text = "+70%";
                    setSlotIndex++;
                }
                if (reward.ContainsKey("ExpItem"))
                {
                    NewItemKind itemKind = Calculator.ToNewItemKind(ItemKind.ExpItem);
                    _rewardSlots[setSlotIndex].spriteName = "item_ExpItem";
                    int count = int.Parse((string)reward["ExpItem"]);
                    _rewardCountLabels[setSlotIndex].text = count.ToString();
                    ItemManager.instance.AddItemCount(itemKind, count);
                    _itemInfoLabels[setSlotIndex].text = "+100%";
                    setSlotIndex++;
                }
                if (reward.ContainsKey("AttackSkillItem"))
                {
                    NewItemKind itemKind = Calculator.ToNewItemKind(ItemKind.AttackSkillItem);
                    _rewardSlots[setSlotIndex].spriteName = "item_ExpItem";
                    int count = int.Parse((string)reward["AttackSkillItem"]);
                    _rewardCountLabels[setSlotIndex].text = count.ToString();
                    ItemManager.instance.AddItemCount(itemKind, count);
                    _itemInfoLabels[setSlotIndex].text = "+200%";
                    setSlotIndex++;
                }
                if (reward.ContainsKey("DefenceSkillItem"))
                {
                    NewItemKind itemKind = Calculator.ToNewItemKind(ItemKind.DefenceSkillItem);
                    _rewardSlots[setSlotIndex].spriteName = "item_WorkmanshipItem";
                    int count = int.Parse((string)reward["DefenceSkillItem"]);
                    _rewardCountLabels[setSlotIndex].text = count.ToString();
                    ItemManager.instance.AddItemCount(itemKind, count);
                    _itemInfoLabels[setSlotIndex].text = "+200%";
                    setSlotIndex++;
                }
                if (reward.ContainsKey("HPItem"))
                {
                    NewItemKind itemKind = Calculator.ToNewItemKind(ItemKind.HPItem);
                    _rewardSlots[setSlotIndex].spriteName = "item_WorkmanshipItem";
                    int count = int.Parse((string)reward["HPItem"]);
                    _rewardCountLabels[setSlotIndex].text = count.ToString();
                    ItemManager.instance.AddItemCount(itemKind, count);
                    _itemInfoLabels[setSlotIndex].text = "+50%";
                    setSlotIndex++;
                }
                if (reward.ContainsKey("SPItem"))
                {
                    NewItemKind itemKind = Calculator.ToNewItemKind(ItemKind.SPItem);
                    _rewardSlots[setSlotIndex].spriteName = "item_ExpItem";
                    int count = int.Parse((string)reward["SPItem"]);
                    _rewardCountLabels[setSlotIndex].text = count.ToString();
                    ItemManager.instance.AddItemCount(itemKind, count);
                    _itemInfoLabels[setSlotIndex].text = "+50%";
                    setSlotIndex++;
                }
                if (reward.ContainsKey("ShieldItem"))
                {
                    NewItemKind itemKind = Calculator.ToNewItemKind(ItemKind.ShieldItem);
                    _rewardSlots[setSlotIndex].spriteName = "item_WorkmanshipItem";
                    int count = int.Parse((string)reward["ShieldItem"]);
                    _rewardCountLabels[setSlotIndex].text = count.ToString();
                    ItemManager.instance.AddItemCount(itemKind, count);
                    _itemInfoLabels[setSlotIndex].text = "+70%";
                    setSlotIndex++;
                }

                int gold = 0;
                if (reward.ContainsKey("Gold"))
                {
                    gold += int.Parse((string)reward["Gold"]);
                }

                if (gold > 0)
                {
                    int goldBonus = 0;
                    goldBonus += (int)((float)gold * inven.currentPlaneInfo.totalImportBonus * 0.01f);
                    gold += goldBonus;

                    if (setSlotIndex < _rewardSlots.Length)
                    {
                        _rewardSlots[setSlotIndex].spriteName = "money";
                        _rewardCountLabels[setSlotIndex].text = gold.ToString();
                        _itemInfoLabels[setSlotIndex].text = string.Empty;
                    }
                    MoneySystem.instance.AddMoney(MoneyKind.Gold, gold);
                    setSlotIndex++;
                }

                int jewel = 0;
                if (reward.ContainsKey("Jewel"))
                {
                    jewel = int.Parse((string)reward["Jewel"]);
                    if (setSlotIndex < _rewardSlots.Length)
                    {
                        _rewardSlots[setSlotIndex].spriteName = "gem";
                        _rewardCountLabels[setSlotIndex].text = jewel.ToString();
                        _itemInfoLabels[setSlotIndex].text = string.Empty;
                    }
                    MoneySystem.instance.AddMoney(MoneyKind.Jewel, jewel);
                    setSlotIndex++;
                }

                if (setSlotIndex < _rewardSlots.Length)
                {
                    for (int i = setSlotIndex; i < _rewardSlots.Length; i++)
                    {
                        _rewardSlots[i].spriteName = string.Empty;
                        _rewardCountLabels[i].text = string.Empty;
                        _itemInfoLabels[i].text = string.Empty;
                    }
                }

                if (reward.ContainsKey("Exp"))
                {
                    exp += int.Parse((string)reward["Exp"]);
                    _expValue = exp;
                }

                double expBonus = 0;
                //경험치 아이템
                if (fighterMgr.playerPlayInfo.enableItem(NewItemKind.Exp50))
                {
                    expBonus += exp * 0.5;
                }
                if (fighterMgr.playerPlayInfo.enableItem(NewItemKind.Exp70))
                {
                    expBonus += exp * 0.7;
                }
                if (fighterMgr.playerPlayInfo.enableItem(NewItemKind.Exp100))
                {
                    expBonus += exp;
                }
                if (fighterMgr.playerPlayInfo.enableItem(NewItemKind.Exp200))
                {
                    expBonus += exp * 2;
                }
                //경험치 기어
                expBonus += exp * inven.currentPlaneInfo.totalExpBonus * 0.01f;
                exp += expBonus;

                if (reward.ContainsKey("Workmanship"))
                {
                    workmanship += int.Parse((string)reward["Workmanship"]);
                    _workmanshipValue = workmanship;
                }

                double workmanshipBonus = 0;

                if (ScenarioManager.instance.currentMission.scenarioKind != ScenarioKind.Mission)
                    workmanshipBonus = fighterMgr.playerPlayInfo._workmanship;

                if (fighterMgr.playerPlayInfo.enableItem(NewItemKind.Workmanship50))
                {
                    workmanshipBonus += workmanship * 0.5;
                }
                if (fighterMgr.playerPlayInfo.enableItem(NewItemKind.Workmanship70))
                {
                    workmanshipBonus += workmanship * 0.7;
                }
                if (fighterMgr.playerPlayInfo.enableItem(NewItemKind.Workmanship100))
                {
                    workmanshipBonus += workmanship;
                }
                if (fighterMgr.playerPlayInfo.enableItem(NewItemKind.Workmanship200))
                {
                    workmanshipBonus += workmanship * 2;
                }

                workmanshipBonus += (float)workmanship * inven.currentPlaneInfo.totalWorkmanshipBonus * 0.01f;
                workmanship += (int)workmanshipBonus;
            }
            else
            {
                SoundManager.instance.PlayOneShotGUI(SoundManager.instance._missionFail);

                _title.effectColor = new Color(0.34509805f, 0.023529412f, 0.023529412f, 1f);
                _polyBackground.color = new Color(1f, 0f, 0f, 0.72156864f);

                // Every slot is cleared because no reward is granted, and exp and workmanship stay
                // zero.
                for (int i = 0; i < _rewardSlots.Length; i++)
                {
                    _rewardSlots[i].spriteName = string.Empty;
                    _rewardCountLabels[i].text = string.Empty;
                    _itemInfoLabels[i].text = string.Empty;
                }
            }

            // Only non-PVP results use the starScore argument.
            _starScore.SetStarScore(starScore);
        }

        _time.text = time;
        _score.text = score.ToString();

        // Workmanship is truncated again to a whole number, while exp keeps any fraction produced
        // by its percentage bonus.
        workmanship = (int)workmanship;
        // Both views receive isSuccess even in PVP. Their callbacks reveal the ad buttons only
        // when the base values are nonzero.
        _workmanship.SetResultExp(workmanship, isSuccess, EnableWorkmanshipAdsBtn);
        _levelExp.SetResultExp(exp, isSuccess, EnableExpAdsBtn);

        // Defers the bookkeeping below by one frame after the result views start.
        yield return null;

        //일일 미션
        DailyMissionSystem dailyMs = DailyMissionSystem.instance;

        // Kills count toward the daily mission on every result, failures included; a stage clear
        // counts only on success.
        dailyMs.dailyMission.AddEnemyKillCount(fighterMgr.playerPlayInfo.killCount);
        if (isSuccess)
        {
            dailyMs.dailyMission.AddStageClearCount(1);
        }

        //스테이지 광고
        ScenarioManager snroMgr = ScenarioManager.instance;
        int snroID = int.Parse(snroMgr.currentMissionID);

        // The PlayerPrefs counter persists between runs and grows only for Mission stages with ID
        // 5 or more, whether they succeed or fail. Example: finishing Mission stages 5, 6 and 7 in
        // turn brings it to 3, which meets the threshold below on stage 7.
        int adCount = PlayerPrefs.GetInt("AdCount");
        if (snroMgr.currentMission.scenarioKind == ScenarioKind.Mission && snroID >= 5)
            adCount++;
        PlayerPrefs.SetInt("AdCount", adCount);

        // The second condition plays a video on stage 5 when that scenario's _successCount equals
        // 1, whatever the counter holds.
        if ((snroMgr.currentMission.scenarioKind == ScenarioKind.Mission && snroID > 3 && adCount >= 3) || (snroID == 5 && snroMgr.currentScenarioData._successCount == 1))
        {
            AdmobManager.Instance.ShowVideo(null);

            // Both ad callbacks are replaced with empty handlers after the video is requested,
            // which also discards any handler left by the ad buttons.
            AdmobManager.Instance.videoRewardCallback = delegate ()
            {

            };

            AdmobManager.Instance.videoRewardContinuePlayCancel = delegate ()
            {

            };

            // The counter resets whenever a video is shown here, including through the stage-5
            // rule.
            PlayerPrefs.SetInt("AdCount", 0);
        }

        //다음 스테이지
        if (isSuccess)
        {
            // Only a success advances the next mission ID; a failure leaves it unchanged.
            snroMgr.SetNextMissionID(snroMgr.currentMissionID);
        }

        //2배의 기회 주기위한 딜레이
        if (_expValue > 0 || _workmanshipValue > 0)
        {
            yield return new WaitForSeconds(2f);
        }

        // Mission stages offer only the Next button, while other kinds also show Info and Restart.
        if (ScenarioManager.instance.currentMission.scenarioKind == ScenarioKind.Mission)
        {
            infoBtn.SetActive(false);
            restartBtn.SetActive(false);
            nextBtn.SetActive(true);
        }
        else
        {
            infoBtn.SetActive(true);
            restartBtn.SetActive(true);
            nextBtn.SetActive(true);
        }
    }

    /// <summary>
    /// Passed as the completion callback to the experience view; it reveals the ad button only if
    /// the base reward was nonzero.
    /// </summary>
    void EnableExpAdsBtn()
    {
        if (_expValue != 0)
            _expAds.SetActive(true);
    }
    void EnableWorkmanshipAdsBtn()
    {
        if (_workmanshipValue != 0)
            _workmanshipAds.SetActive(true);
    }
    /// <summary>
    /// Hides the button right away, so it works once per result. When the rewarded video reports
    /// success, the base experience is sent again with no callback, so the button is not shown
    /// again.
    /// </summary>
    public void ShowAdsExpMultiply()
    {
        AdmobManager.Instance.ShowVideo(null);
        AdmobManager.Instance.videoRewardCallback = delegate ()
        {
            _levelExp.SetResultExp(_expValue, true, null);
        };

        _expAds.SetActive(false);
    }
    /// <summary>
    /// Same flow as ShowAdsExpMultiply, using the base workmanship value.
    /// </summary>
    public void ShowAdsWorkmanshopMultiply()
    {
        AdmobManager.Instance.ShowVideo(null);
        AdmobManager.Instance.videoRewardCallback = delegate ()
        {
            _workmanship.SetResultExp(_workmanshipValue, true, null);
        };

        _workmanshipAds.SetActive(false);
    }

    //보상으로 얻은 기어 세팅
    void SetModel(GameObject obj)
    {
        // Parents the model under slot 0, which the gear reward always occupies. It then moves the
        // model toward the camera, tilts it and shrinks it to a fifth of its scale; the booster
        // effect is switched off when present.
        Transform objTrans = obj.transform;

        objTrans.parent = _rewardSlots[0].transform;
        objTrans.localPosition = new Vector3(0, 0, -50f);
        objTrans.localEulerAngles = new Vector3(20f, 190f, 0f);
        objTrans.localScale *= 0.2f;

        PlaneModel model = obj.GetComponent<PlaneModel>();
        if (model != null && model._boosterEffects != null)
            model._boosterEffects.gameObject.SetActive(false);

        // Tracked so the button handlers can destroy it later.
        _displayObj.Add(obj);
    }

    /// <summary>
    /// ESC New
    /// </summary>
    void Update()
    {
        // Escape is ignored while a Mission stage is still playing or while the window is hidden;
        // otherwise it acts like Close.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            //무료 입장전용보상에서 닫기전에 랩
            if (ScenarioManager.instance.isPlay && ScenarioManager.instance.currentMission.scenarioKind == ScenarioKind.Mission)
                return;
            if (!_view.activeSelf)
                return;

            Close();
        }
    }

    /// <summary>
    /// Applies the same guards as Update; when they pass, the call goes through NextButton.
    /// </summary>
    public void Close()
    {
        //무료 입장전용보상에서 닫기전에 랩
        if(ScenarioManager.instance.isPlay && ScenarioManager.instance.currentMission.scenarioKind == ScenarioKind.Mission)
            return;
        if (!_view.activeSelf)
            return;
        NextButton();
    }

    public void NextButton()
    {
        // Pops the popup and destroys the current mission object; PlayButton and InfoButton do not
        // destroy it.
        PopupManager.getInstance.Pop();
        Destroy(ScenarioManager.instance.currentMission.gameObject);
        if (_displayObj.Count > 0)
        {
            for (int i = 0; i < _displayObj.Count; i++)
            {
                Destroy(_displayObj[i]);
            }
            _displayObj.Clear();

            // XOR flips the Gear bit set in SetResultView. It runs only when a model was stored,
            // so it clears the bit that the gear reward set.
            DuelX.CamControl.camControl.nguiCam.cullingMask ^= 1 << LayerMask.NameToLayer("Gear");
        }

        _view.SetActive(false);

        // Resumes the state paused at the start of SetResultView, before any state switch below.
        DuelX.StateBase.currentState.Resume();

        //용병 뽑기 버튼을 성공한 경우 스테이지맵 표시
        if (DuelX.StateBase.gameState == GameState.Play)
        {
            ((DuelX.Play)DuelX.StateBase.currentState).ScenarioMapButton();
        }
        else if(DuelX.StateBase.gameState == GameState.Info && ScenarioManager.instance.currentMissionID == "117")
        {
            // In the Info state after mission 117, both IDs are set to 9 and the game switches to
            // PlayReady. The Gamble state after mission 123 does the same with 16.
            ScenarioManager.instance.currentMissionID = "9";
            ScenarioManager.instance.nextMissionID = "9";
            DuelX.StateBase.SwitchState(GameState.PlayReady);
        }
        else if (DuelX.StateBase.gameState == GameState.Gamble && ScenarioManager.instance.currentMissionID == "123")
        {
            ScenarioManager.instance.currentMissionID = "16";
            ScenarioManager.instance.nextMissionID = "16";
            DuelX.StateBase.SwitchState(GameState.PlayReady);
        }
        else if (ScenarioManager.instance.currentMissionID == "122")
        {
            // For mission 122, the current ID takes the next mission ID already set on success,
            // without a state change.
            ScenarioManager.instance.currentMissionID = ScenarioManager.instance.nextMissionID;
        }
    }

    public void PlayButton()
    {
        // Performs the same cleanup as NextButton, without destroying the mission object or
        // routing by mission ID; in the Play state it hands control to the state's own PlayButton.
        PopupManager.getInstance.Pop();
        if (_displayObj.Count > 0)
        {
            for (int i = 0; i < _displayObj.Count; i++)
            {
                Destroy(_displayObj[i]);
            }
            _displayObj.Clear();

            DuelX.CamControl.camControl.nguiCam.cullingMask ^= 1 << LayerMask.NameToLayer("Gear");
        }

        _view.SetActive(false);

        DuelX.StateBase.currentState.Resume();

        if (DuelX.StateBase.gameState == GameState.Play)
        {
            ((DuelX.Play)DuelX.StateBase.currentState).PlayButton();
        }
    }

    public void InfoButton()
    {
        // Performs the same cleanup as PlayButton; in the Play state it hands control to the
        // state's own InfoButton.
        PopupManager.getInstance.Pop();
        if (_displayObj.Count > 0)
        {
            for (int i = 0; i < _displayObj.Count; i++)
            {
                Destroy(_displayObj[i]);
            }
            _displayObj.Clear();

            DuelX.CamControl.camControl.nguiCam.cullingMask ^= 1 << LayerMask.NameToLayer("Gear");
        }

        _view.SetActive(false);

        DuelX.StateBase.currentState.Resume();

        if (DuelX.StateBase.gameState == GameState.Play)
        {
            ((DuelX.Play)DuelX.StateBase.currentState).InfoButton();
        }
    }
}
