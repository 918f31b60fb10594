/*
 * Keeps the player's owned planes in memory, keyed by a slot number, and mirrors each change into
 * Profile.instance and, in two cases during Init, to the server. Init builds this state from a
 * server JSON record, and InitLocalAndCloudData builds it from already parsed local or cloud
 * dictionaries; the other members read whatever one of them built. _planeIndexList holds slot
 * order and _planeList maps each slot to its PlaneInfo, and adds and deletes change both together.
 * _newPlaneIndexList marks planes not yet shown, and _collectionIds records plane template IDs
 * ever owned. JsonToPlaneInfo and PlaneInfoToJsonString convert one plane to and from the JSON
 * shape the profile stores.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Brasavel;

public class PlaneInventory : MonoBehaviour {
    /// <summary>
    /// Set on the first read of instance, which adds the component to a new GameObject; later reads
    /// reuse it.
    /// </summary>
    static PlaneInventory _instance;

    /// <summary>
    /// Slot number of the plane in use, copied to Profile.instance.currentPlaneUID each time it
    /// changes here.
    /// </summary>
    private int _currentPlaneID;
    private bool _isUpdateCurrentPlane;

    /// <summary>
    /// Slot numbers in the order planes were loaded or added. Positional lookups such as
    /// IndexToPlaneInfo go through this list.
    /// </summary>
    private List<int> _planeIndexList = new List<int>();
    /// <summary>
    /// Maps slot number to plane. Loads, adds and deletes change this and _planeIndexList together.
    /// </summary>
    private Dictionary<int, PlaneInfo> _planeList = new Dictionary<int, PlaneInfo>();

    /// <summary>
    /// Slot numbers of planes added but not yet shown. Each change is saved to
    /// Profile.instance.NewPlaneIndexList.
    /// </summary>
    private List<int> _newPlaneIndexList = new List<int>();

    /// <summary>
    /// Plane template IDs the player has owned. CheckCollectionUpdate adds an ID only once and
    /// keeps the list sorted.
    /// </summary>
    private List<int> _collectionIds = new List<int>();

    public static PlaneInventory instance
    {
        get
        {
            // No scene object is needed beforehand: the first call creates one named
            // PlaneInventoryData.
            if (_instance == null)
            {
                GameObject obj = new GameObject("PlaneInventoryData");
                _instance = obj.AddComponent<PlaneInventory>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Clears all four collections and rebuilds them from a server record. Each slot listed in
    /// PlaneList is read from its own "Gear" + slot entry, so a list of [0, 2] reads Gear0 and
    /// Gear2.
    /// </summary>
    public void Init(Dictionary<string, object> json)
    {
        _planeIndexList.Clear();
        _planeList.Clear();
        _newPlaneIndexList.Clear();
        _collectionIds.Clear();

        if (json.ContainsKey("PlaneList"))
        {
            List<object> planeList = MsJson.Deserialize(json["PlaneList"].ToString()) as List<object>;
            // A repeated slot ID is skipped and reported only once. After the loop, the server's
            // PlaneList is overwritten with the list without repeats, so [0, 2, 2] becomes [0, 2].
            bool isListIdCheck = false;
            for (int i = 0; i < planeList.Count; i++)
            {
                int listId = int.Parse(planeList[i].ToString());
                if (_planeIndexList.Contains(listId) == false)
                {
                    _planeIndexList.Add(listId);
                    _planeList.Add(listId, JsonToPlaneInfo(MsJson.Deserialize(json["Gear" + listId].ToString()) as Dictionary<string, object>));
                }
                else if (isListIdCheck == false)
                {
                    isListIdCheck = true;
                    MessageBox.instance.PlayMessageBox("Plane List ID error : overlap", Color.white, null); 
                }
            }
            if (isListIdCheck)
            {
                JSONNetworkSystem.Instance.DataSet("PlaneList", MsJson.Serialize(_planeIndexList), json["GAMEID"].ToString());
            }

            // 미세하지만 planeList 을 초기화 할때 빈 데이터를 넣어 보내게 되어, 이부분 추가되었습니다.
            Dictionary<string, object> dictForPlaneList = new Dictionary<string, object>();
            // _planeList and _planeIndexList were filled together, so their counts match and i
            // walks the slots in list order.
            for (int i = 0; i < _planeList.Count; i++)
            {
                PlaneInfo planeInfoForDict = _planeList[_planeIndexList[i]];
                Dictionary<string, object> dictTemp = new Dictionary<string, object>();
                dictTemp["TemplateID"] = planeInfoForDict.planeKind;
                dictTemp["AssembleCount"] = planeInfoForDict.assembleCount;
                dictTemp["GearClass"] = (int)planeInfoForDict.gearClass;
                dictTemp["GearGrade"] = (int)planeInfoForDict.gearGrade;
                dictTemp["SkillOpenCount"] = planeInfoForDict.skillOpenCount;
                dictTemp["TotalWorkmanship"] = planeInfoForDict.totalWorkmanship;

                Dictionary<string, object> dictDefaultStat = new Dictionary<string, object>();
                dictDefaultStat["Hp"] = planeInfoForDict.hp;
                dictDefaultStat["Sp"] = planeInfoForDict.sp;
                dictDefaultStat["MissileMinimum"] = planeInfoForDict.missileMinimum;
                dictDefaultStat["WorkmanshipBonus"] = planeInfoForDict.workmanshipBonus;
                dictDefaultStat["MissileFullCount"] = planeInfoForDict.missileFullCount;
                dictDefaultStat["ImportBonus"] = planeInfoForDict.importBonus;
                dictDefaultStat["SkillCoolTimeBonus"] = planeInfoForDict.skillCoolTimeBonus;
                dictDefaultStat["ExpBonus"] = planeInfoForDict.expBonus;
                dictTemp["DefaultStat"] = dictDefaultStat;

                List<object> listDoctStat = new List<object>();
                // Each plane is written with six upgrade entries. Entries up to its grade hold the
                // stored stats and the rest are zero, so grade 2 gives three real entries and
                // three zero entries.
                int gradeCount = 6;
                for (int j = 0; j < gradeCount; j++)
                {
                    Dictionary<string, object> statData = new Dictionary<string, object>();
                    if ((int)planeInfoForDict.gearGrade >= j)
                    {
                        statData["Hp"] = planeInfoForDict.upgradeStat[j]._hp;
                        statData["Sp"] = planeInfoForDict.upgradeStat[j]._sp;
                        statData["MissileMinimum"] = planeInfoForDict.upgradeStat[j]._missileMinimum;
                        statData["WorkmanshipBonus"] = planeInfoForDict.upgradeStat[j]._workmanshipBonus;
                        statData["MissileFullCount"] = planeInfoForDict.upgradeStat[j]._missileFullCount;
                        statData["ImportBonus"] = planeInfoForDict.upgradeStat[j]._importBonus;
                        statData["SkillCoolTimeBonus"] = planeInfoForDict.upgradeStat[j]._skillCoolTimeBonus;
                        statData["ExpBonus"] = planeInfoForDict.upgradeStat[j]._expBonus;
                    }
                    else
                    {
                        statData["Hp"] = 0;
                        statData["Sp"] = 0;
                        statData["MissileMinimum"] = 0;
                        statData["WorkmanshipBonus"] = 0F;
                        statData["MissileFullCount"] = 0;
                        statData["ImportBonus"] = 0F;
                        statData["SkillCoolTimeBonus"] = 0F;
                        statData["ExpBonus"] = 0F;
                    }
                    listDoctStat.Add(statData);
                }
                dictTemp["UpgradeStat"] = listDoctStat;

                dictForPlaneList.Add(_planeIndexList[i].ToString(), dictTemp);
            }
            // The whole set is stored as one JSON object keyed by slot number as a string.
            // InitLocalAndCloudData reads this same shape.
            Profile.instance.planeList = MsJson.Serialize(dictForPlaneList);
        }
        else
        {
            // With no PlaneList, the player starts with one plane built from template 3. AddPlane
            // also saves it to the profile, marks it new and records its template ID.
            AddPlane(new PlaneInfo(PlaneManager.instance.GetPlaneInfo(3)));
        }


        // Without CrtGearID the current slot becomes 0. If slot 0 is not owned, the
        // currentPlaneInfo getter falls back to the first listed slot.
        if (json.ContainsKey("CrtGearID"))
        {
            _currentPlaneID = int.Parse(json["CrtGearID"].ToString());
            Profile.instance.currentPlaneUID = _currentPlaneID;
        }
        else
        {
            _currentPlaneID = 0;
            SetServerCurrentPlaneInfo(false);
        }

        // New-plane marks come from the profile string, not from the server record, and are
        // written back after parsing.
        List<object> newPlaneIndex = MsJson.Deserialize(Profile.instance.NewPlaneIndexList) as List<object>;
        if (newPlaneIndex.Count > 0)
        {
            for (int i = 0; i < newPlaneIndex.Count; i++)
            {
                _newPlaneIndexList.Add(int.Parse(newPlaneIndex[i].ToString()));
            }
        }
        Profile.instance.NewPlaneIndexList = MsJson.Serialize(_newPlaneIndexList);

        // MsJson returns these numbers as long values, which is why each one is cast to long
        // before int.
        if (json.ContainsKey("cltGaIds"))
        {
            List<object> tempList = MsJson.Deserialize(json["cltGaIds"].ToString()) as List<object>;
            for (int i = 0; i < tempList.Count; i++)
            {
                _collectionIds.Add((int)((long)(tempList[i])));
            }
        }
        else
        {
            // Without a server list, the collection is seeded from the template IDs of owned
            // planes, in slot order, and then sent to the server. When there are no planes,
            // nothing is sent.
            if (_planeList.Count > 0)
            {
                for (int i = 0; i < _planeIndexList.Count; i++)
                {
                    _collectionIds.Add(_planeList[_planeIndexList[i]].planeKind);
                }
                JSONNetworkSystem.Instance.DataSet("cltGaIds", MsJson.Serialize(_collectionIds), json["GAMEID"].ToString());
            }
        }
        // The profile copy of the collection is written on every path, including when it is empty.
        Profile.instance.collectionGearList = MsJson.Serialize(_collectionIds);
    }

    /// <summary>
    /// Rebuilds the plane set from parsed data whose keys are slot numbers as strings. Only the two
    /// plane collections and the current ID are reset; new-plane marks and collection IDs are kept
    /// and added to.
    /// </summary>
    public void InitLocalAndCloudData(Dictionary<string, object> planeListData, int currentPlaneUID, List<object> collectionList)
    {
        _planeIndexList.Clear();
        _planeList.Clear();

        _currentPlaneID = currentPlaneUID;

        // Slot order follows the dictionary's enumeration order, not the numeric value of the
        // keys.
        IEnumerator<KeyValuePair<string, object>> coPlaneList = planeListData.GetEnumerator();
        while (coPlaneList.MoveNext())
        {
            Dictionary<string, object> dict = coPlaneList.Current.Value as Dictionary<string, object>;
            PlaneInfo info = new PlaneInfo(PlaneManager.instance.GetPlaneInfo((int)((long)(dict["TemplateID"]))));
            info.assembleCount = (int)((long)(dict["AssembleCount"]));
            info.SetWorkmanship((long)(dict["TotalWorkmanship"]));
            info.SetGearGrade((GearGrade)((int)((long)(dict["GearGrade"]))));
            info.skillOpenCount = (int)((long)(dict["SkillOpenCount"]));

            Dictionary<string, object> stat = dict["DefaultStat"] as Dictionary<string, object>;
            info.SetDefaultStat((int)((long)(stat["Hp"])),
                                (int)((long)(stat["Sp"])),
                                (int)((long)(stat["MissileMinimum"])),
                                System.Convert.ToSingle(stat["WorkmanshipBonus"]),
                                (int)((long)(stat["MissileFullCount"])),
                                System.Convert.ToSingle(stat["ImportBonus"]),
                                System.Convert.ToSingle(stat["SkillCoolTimeBonus"]),
                                System.Convert.ToSingle(stat["ExpBonus"]));


            int max = (int)info.gearGrade;
            List<PlaneStat> upgradeStat = new List<PlaneStat>();
            List<object> upgradeList = dict["UpgradeStat"] as List<object>;
            // Only entries 0 through the plane's grade are read, so the zero padding Init writes
            // is ignored. Grade 3 reads four entries.
            for (int i = 0; i <= max; i++)
            {
                Dictionary<string, object> updateData = upgradeList[i] as Dictionary<string, object>;
                upgradeStat.Add(new PlaneStat((int)((long)(updateData["Hp"])),
                                               (int)((long)(updateData["Sp"])),
                                               (int)((long)(updateData["MissileMinimum"])),
                                               System.Convert.ToSingle(updateData["WorkmanshipBonus"]),
                                               (int)((long)(updateData["MissileFullCount"])),
                                               System.Convert.ToSingle(updateData["ImportBonus"]),
                                               System.Convert.ToSingle(updateData["SkillCoolTimeBonus"]),
                                               System.Convert.ToSingle(updateData["ExpBonus"])));
            }
            info.SetUpgradeStat(upgradeStat);

            // The slot goes into both collections at the same step, which keeps them in step.
            _planeIndexList.Add(int.Parse(coPlaneList.Current.Key));
            _planeList.Add(int.Parse(coPlaneList.Current.Key), info);
        }

        // A non-empty list is appended exactly as given. It skips the repeat check and sort that
        // CheckCollectionUpdate applies.
        if (collectionList.Count > 0)
        {
            for (int i = 0; i < collectionList.Count; i++)
            {
                _collectionIds.Add((int)((long)(collectionList[i])));
            }
        }
        else
        {
            // As Init does when the server has no list: the owned planes' kinds seed the collection.
            for (int i = 0; i < _planeIndexList.Count; i++)
            {
                CheckCollectionUpdate(_planeList[_planeIndexList[i]].planeKind);
            }
        }
    }

    /// <summary>
    /// Stores a plane in the lowest free slot, saves it to the profile, marks it new and adds its
    /// template ID to the collection.
    /// </summary>
    public void AddPlane(PlaneInfo planeInfo)
    {
        // With slots [0, 1, 3] in use, the new slot is 2.
        int newIndex = GetNewIndex();
        Profile.instance.AddPlane(newIndex.ToString(), planeInfo);
        _planeIndexList.Add(newIndex);
        _planeList.Add(newIndex, planeInfo);

        if (!_newPlaneIndexList.Contains(newIndex))
        {
            _newPlaneIndexList.Add(newIndex);
            Profile.instance.NewPlaneIndexList = MsJson.Serialize(_newPlaneIndexList);
        }

        CheckCollectionUpdate(planeInfo.planeKind);
    }

    /// <summary>
    /// Adds a template ID only if it is absent, re-sorts the list in ascending order and saves the
    /// whole list. An ID already present changes nothing.
    /// </summary>
    public void CheckCollectionUpdate(int gearID)
    {
        if (!_collectionIds.Contains(gearID))
        {
            _collectionIds.Add(gearID);
            _collectionIds.Sort();
            Profile.instance.collectionGearList = MsJson.Serialize(_collectionIds);
        }
    }

    /// <summary>
    /// Finds the slot holding this plane by comparing each stored value with ==. If none matches,
    /// it shows an error message and returns -1, which DeletePlane skips.
    /// </summary>
    public int PlaneInfoToUID(PlaneInfo planeInfo)
    {
        IEnumerator<KeyValuePair<int, PlaneInfo>> coPlane = _planeList.GetEnumerator();
        while (coPlane.MoveNext())
        {
            if (coPlane.Current.Value == planeInfo)
            {
                return coPlane.Current.Key;
            }
        }
        MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgNotListError"), Color.white, null); 
        return -1;
    }

    /// <summary>
    /// index is a position in _planeIndexList, not a slot number: with slots [0, 2], index 1
    /// returns slot 2. An index out of range throws.
    /// </summary>
    public PlaneInfo IndexToPlaneInfo(int index)
    {
        return _planeList[_planeIndexList[index]];
    }

    /// <summary>
    /// Removes each given slot from the profile, from both plane collections and from the new-plane
    /// marks. Negative IDs, such as the -1 from PlaneInfoToUID, are skipped.
    /// </summary>
    public void DeletePlane(params int[] planeUID)
    {
        for (int i = 0; i < planeUID.Length; i++)
        {
            if (planeUID[i] < 0)
            {
                continue;
            }
            Profile.instance.DeletePlane(planeUID[i]);
            _planeIndexList.Remove(planeUID[i]);
            _planeList.Remove(planeUID[i]);

            // The profile's new-plane string is rewritten only when a mark was actually removed.
            if (_newPlaneIndexList.Contains(planeUID[i]))
            {
                _newPlaneIndexList.Remove(planeUID[i]);
                Profile.instance.NewPlaneIndexList = MsJson.Serialize(_newPlaneIndexList);
            }
        }
    }

    /// <summary>
    /// This and the next two properties return the live collections themselves. Changes made
    /// through them skip the saves to Profile.instance that the methods make.
    /// </summary>
    public List<int> collectionList
    {
        get
        {
            return _collectionIds;
        }
    }

    public Dictionary<int, PlaneInfo> planes
    {
        get
        {
            return _planeList;
        }
    }

    public List<int> planeIndexList
    {
        get
        {
            return _planeIndexList;
        }
    }

    /// <summary>
    /// Adds workmanship in memory, then saves the plane's new total. The slot must exist, or the
    /// lookup throws.
    /// </summary>
    public void SetPlaneDataAddWorkmanship(int planeUID, float addExp)
    {
        _planeList[planeUID].AddWorkmanship(addExp);
        Profile.instance.SetPlaneDataValue(planeUID, "TotalWorkmanship", _planeList[planeUID].totalWorkmanship);
    }

    /// <summary>
    /// Only the profile copy is updated; the PlaneInfo held in _planeList is not changed here.
    /// </summary>
    public void SetPlaneDataUpgradeStat(int planeUID, GearGrade grade, PlaneStat planeStat)
    {
        Profile.instance.SetPlaneDataUpgradeStat(planeUID, grade, planeStat);
    }

    /// <summary>
    /// Replaces the plane in its slot. When that slot is the current plane, the active player's
    /// plane is swapped as well, before the profile is saved.
    /// </summary>
    public void SetPlaneData(int planeUID, PlaneInfo planeInfo)
    {
        _planeList[planeUID] = planeInfo;
        if (planeUID == _currentPlaneID)
        {
            PlayFighterManager.instance.player.planeInfo = planeInfo;
        }
        Profile.instance.SetPlaneInfoData(planeUID, planeInfo);
    }

    /// <summary>
    /// Counts owned planes of one template by checking every slot.
    /// </summary>
    public int GetPlaneKindCount(int templateID)
    {
        int result = 0;
        IEnumerator<KeyValuePair<int, PlaneInfo>> currentPlane = _planeList.GetEnumerator();
        while(currentPlane.MoveNext())
        {
            if (currentPlane.Current.Value.planeKind == templateID)
            {
                result++;
            }
        }
        return result;
    }

    public PlaneInfo currentPlaneInfo
    {
        get
        {
            // When the stored current ID is no longer in the list, this falls back to the first
            // slot in index order and makes it current, saved as the setter saves it. With an empty
            // list, _planeIndexList[0] throws.
            if (_planeList.ContainsKey(_currentPlaneID) == false)
            {
                _currentPlaneID = _planeIndexList[0];
                Profile.instance.currentPlaneUID = _currentPlaneID;
                return _planeList[_planeIndexList[0]];
            }
            return _planeList[_currentPlaneID];
        }
        set
        {
            // Acts when the current ID is missing or points to a different plane. A value not
            // found in the list makes the ID -1 through PlaneInfoToUID, and the getter then falls
            // back to the first slot.
            if (_planeList.ContainsKey(_currentPlaneID) == false || _planeList[_currentPlaneID] != value)
            {
                _currentPlaneID = PlaneInfoToUID(value);
                _isUpdateCurrentPlane = true;
                Profile.instance.currentPlaneUID = _currentPlaneID;
            }
        }
    }

    public void SetServerCurrentPlaneInfo(bool isPlayReady)
    {
    }

    /// <summary>
    /// Handles a server reply for one plane. It returns without changes on a null reply or when RET
    /// is false; otherwise it reads the plane's JSON string from AppDataPrivate under KEY.
    /// </summary>
    void ResultPlaneDataGet(Dictionary<string, object> json)
    {
        if (json == null)
        {
            return;
        }

        if (!(bool)json["RET"])
        {
            return;
        }

        string planeUID = json["KEY"].ToString();

        Dictionary<string, object> dict = MsJson.Deserialize((json["AppDataPrivate"] as Dictionary<string, object>)[planeUID].ToString()) as Dictionary<string, object>;

        PlaneInfo planeInfo = JsonToPlaneInfo(dict);

        // The first four characters of the key are dropped and the rest is parsed as the slot, so
        // a key of "Gear12" gives 12, the same key form Init reads.
        int keyIndex = int.Parse(planeUID.Substring(4, planeUID.Length - 4));

        // An existing slot is replaced in place and keeps its position in the order. Nothing is
        // saved to the profile or marked new here.
        if (_planeList.ContainsKey(keyIndex))
        {
            _planeList[keyIndex] = planeInfo;
        }
        else
        {
            // Like AddPlane, this also adds the slot to _planeIndexList.
            _planeIndexList.Add(keyIndex);
            _planeList.Add(keyIndex, planeInfo);
        }
    }

    public PlaneInfo JsonToPlaneInfo(Dictionary<string, object> planeData)
    {
        // Numeric fields arrive as long and are narrowed to int or enum values. The bonus fields
        // may be fractional and are read as floats here.
        PlaneInfo info = new PlaneInfo(PlaneManager.instance.GetPlaneInfo((int)((long)(planeData["TemplateID"]))));
        info.assembleCount = (int)((long)(planeData["AssembleCount"]));
        info.SetWorkmanship((long)(planeData["TotalWorkmanship"]));
        info.SetGearClass((GearClass)((int)((long)(planeData["GearClass"]))));
        info.SetGearGrade((GearGrade)((int)((long)(planeData["GearGrade"]))));
        info.skillOpenCount = (int)((long)(planeData["SkillOpenCount"]));

        Dictionary<string, object> stat = planeData["DefaultStat"] as Dictionary<string, object>;
        info.SetDefaultStat((int)((long)(stat["Hp"])),
                            (int)((long)(stat["Sp"])),
                            (int)((long)(stat["MissileMinimum"])),
                            System.Convert.ToSingle(stat["WorkmanshipBonus"]),
                            (int)((long)(stat["MissileFullCount"])),
                            System.Convert.ToSingle(stat["ImportBonus"]),
                            System.Convert.ToSingle(stat["SkillCoolTimeBonus"]),
                            System.Convert.ToSingle(stat["ExpBonus"]));

        // Reads upgrade entries 0 through the grade. Grade 2 needs at least three entries, and a
        // shorter list throws.
        int max = (int)info.gearGrade;
        List<PlaneStat> upgradeStat = new List<PlaneStat>();
        List<object> upgradeList = planeData["UpgradeStat"] as List<object>;
        for (int i = 0; i <= max; i++)
        {
            Dictionary<string, object> updateData = upgradeList[i] as Dictionary<string, object>;
            upgradeStat.Add(new PlaneStat((int)((long)(updateData["Hp"])),
                                           (int)((long)(updateData["Sp"])),
                                           (int)((long)(updateData["MissileMinimum"])),
                                           System.Convert.ToSingle(updateData["WorkmanshipBonus"]),
                                           (int)((long)(updateData["MissileFullCount"])),
                                           System.Convert.ToSingle(updateData["ImportBonus"]),
                                           System.Convert.ToSingle(updateData["SkillCoolTimeBonus"]),
                                           System.Convert.ToSingle(updateData["ExpBonus"])));
        }
        info.SetUpgradeStat(upgradeStat);
        return info;
    }

    /// <summary>
    /// Writes one plane in the shape JsonToPlaneInfo reads. Unlike the padded list Init builds,
    /// UpgradeStat here stops after the plane's grade, so grade 2 gives three entries.
    /// </summary>
    public string PlaneInfoToJsonString(PlaneInfo planeInfo)
    {
        Dictionary<string, object> dictTemp = new Dictionary<string, object>();
        dictTemp["TemplateID"] = planeInfo.planeKind;
        dictTemp["AssembleCount"] = planeInfo.assembleCount;
        dictTemp["GearClass"] = (int)planeInfo.gearClass;
        dictTemp["GearGrade"] = (int)planeInfo.gearGrade;
        dictTemp["SkillOpenCount"] = planeInfo.skillOpenCount;
        dictTemp["TotalWorkmanship"] = planeInfo.totalWorkmanship;

        Dictionary<string, object> dictDefaultStat = new Dictionary<string, object>();
        dictDefaultStat["Hp"] = planeInfo.hp;
        dictDefaultStat["Sp"] = planeInfo.sp;
        dictDefaultStat["MissileMinimum"] = planeInfo.missileMinimum;
        dictDefaultStat["WorkmanshipBonus"] = planeInfo.workmanshipBonus;
        dictDefaultStat["MissileFullCount"] = planeInfo.missileFullCount;
        dictDefaultStat["ImportBonus"] = planeInfo.importBonus;
        dictDefaultStat["SkillCoolTimeBonus"] = planeInfo.skillCoolTimeBonus;
        dictDefaultStat["ExpBonus"] = planeInfo.expBonus;
        dictTemp["DefaultStat"] = dictDefaultStat;

        List<object> listDoctStat = new List<object>();
        int gradeCount = 6;
        for (int i = 0; i < gradeCount; i++)
        {
            Dictionary<string, object> statData = new Dictionary<string, object>();
            // Needs upgradeStat to hold at least grade + 1 entries.
            if ((int)planeInfo.gearGrade >= i)
            {
                statData["Hp"] = planeInfo.upgradeStat[i]._hp;
                statData["Sp"] = planeInfo.upgradeStat[i]._sp;
                statData["MissileMinimum"] = planeInfo.upgradeStat[i]._missileMinimum;
                statData["WorkmanshipBonus"] = planeInfo.upgradeStat[i]._workmanshipBonus;
                statData["MissileFullCount"] = planeInfo.upgradeStat[i]._missileFullCount;
                statData["ImportBonus"] = planeInfo.upgradeStat[i]._importBonus;
                statData["SkillCoolTimeBonus"] = planeInfo.upgradeStat[i]._skillCoolTimeBonus;
                statData["ExpBonus"] = planeInfo.upgradeStat[i]._expBonus;
                listDoctStat.Add(statData);
            }
            else
            {
                break;
            }
        }
        dictTemp["UpgradeStat"] = listDoctStat;
        return MsJson.Serialize(dictTemp);
    }

    /// <summary>
    /// Returns the smallest non-negative number not used as a slot, which fills gaps left by
    /// deletes. An empty inventory gets 0.
    /// </summary>
    private int GetNewIndex()
    {
        if (_planeIndexList.Count > 0)
        {
            int newIndex = 0;
            while (true)
            {
                if (_planeIndexList.Contains(newIndex) == false)
                {
                    break;
                }
                newIndex++;
            }

            return newIndex;
        }

        return 0;
    }

    /// <summary>
    /// True while any plane is still marked new.
    /// </summary>
    public bool IsNewPlane()
    {
        if (_newPlaneIndexList.Count > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns true only the first time a marked plane is shown. The mark is then removed and the
    /// profile updated, so later calls for that plane return false.
    /// </summary>
    public bool ShowNewPlane(PlaneInfo planeInfo)
    {
        if (_newPlaneIndexList.Count > 0)
        {
            int planeUID = PlaneInfoToUID(planeInfo);
            if (_newPlaneIndexList.Contains(planeUID))
            {
                _newPlaneIndexList.Remove(planeUID);
                Profile.instance.NewPlaneIndexList = MsJson.Serialize(_newPlaneIndexList);
                return true;
            }
        }
        return false;
    }
}

/// <summary>
/// One set of the eight plane stat values. PlaneInfo.upgradeStat holds one per grade, and the JSON
/// helpers read and write it.
/// </summary>
public class PlaneStat
{
    public int _hp;
    public int _sp;
    public int _missileMinimum;
    public float _workmanshipBonus;
    public int _missileFullCount;
    public float _importBonus;
    public float _skillCoolTimeBonus;
    public float _expBonus;

    /// <summary>
    /// All values start at zero, the same values Init writes for grades above a plane's own.
    /// </summary>
    public PlaneStat()
    {
        _hp = 0;
        _sp = 0;
        _missileMinimum = 0;
        _workmanshipBonus = 0F;
        _missileFullCount = 0;
        _importBonus = 0F;
        _skillCoolTimeBonus = 0F;
        _expBonus = 0F;
    }

    /// <summary>
    /// Copies each field one by one, so later changes to either object do not affect the other.
    /// </summary>
    public PlaneStat(PlaneStat planeStat)
    {
        _hp = planeStat._hp;
        _sp = planeStat._sp;
        _missileMinimum = planeStat._missileMinimum;
        _workmanshipBonus = planeStat._workmanshipBonus;
        _missileFullCount = planeStat._missileFullCount;
        _importBonus = planeStat._importBonus;
        _skillCoolTimeBonus = planeStat._skillCoolTimeBonus;
        _expBonus = planeStat._expBonus;
    }

    /// <summary>
    /// The arguments come in the same order as the JSON fields that JsonToPlaneInfo reads.
    /// </summary>
    public PlaneStat(int hp, int sp, int missileMinimum, float workmanshipBonus, int missileFullCount, float importBonus, float skillCoolTimeBonus, float expBonus)
    {
        _hp = hp;
        _sp = sp;
        _missileMinimum = missileMinimum;
        _workmanshipBonus = workmanshipBonus;
        _missileFullCount = missileFullCount;
        _importBonus = importBonus;
        _skillCoolTimeBonus = skillCoolTimeBonus;
        _expBonus = expBonus;
    }
}
