/*
 * Shows the full gear collection as a paged grid, filtered by gear class, with a detail panel for
 * a tapped cell. ShowGearListGUI fills _planeList, resets to the first page and hands the page
 * count to the page scroller. The scroller's callback, SetPage, rebuilds the grid through
 * CreateTable and the CreateCells coroutine. The class buttons run ShowGearListGUI again with a
 * new filter, and Close undoes the camera changes, runs the stored callback and destroys the
 * popup.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DuelX;

public class CollectionViewGUI : MonoBehaviour, IPopup
{
    public static CollectionViewGUI _gearListView;
    /// <summary>
    /// Loads the prefab on first use and parents it beside the main state GUI, with zero position,
    /// unit scale and no rotation. After Close destroys the object, the stored reference compares
    /// equal to null in Unity, so the next access loads a fresh copy.
    /// </summary>
    public static CollectionViewGUI instance
    {
        get
        {
            if(_gearListView == null)
            {
                GameObject obj = Instantiate(Resources.Load<GameObject>("Prefab/GUI/CollectionViewGUI"));
                
                _gearListView = obj.GetComponent<CollectionViewGUI>();
                obj.transform.parent = StateMainGUI.instance.transform.parent;
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;
                obj.transform.localRotation = Quaternion.identity;
            }
            return _gearListView;
        }
    }

    /// <summary>
    /// Close callback, run once by Close and then cleared.
    /// </summary>
    EventCall callback;

    /// <summary>
    /// Current class filter; the sort buttons return early when it already matches.
    /// </summary>
    SortKind _sortKind = SortKind.AllSort;

    //Table
    PlaneCell[] _planeCells;
    public GameObject _cellPrefab;
    public UIGrid _uiGrid;
    public int _currentTableIndex;
    List<PlaneInfo> _planeList = new List<PlaneInfo>();
    public int _tableWidthCellCount;
    public int _tableHeightCellCount;

    // Label (name, description) 
    #region GUI
    //정렬버튼
    [Header("Sort Button Label")]
    public UILabel _allLabel;
    public UILabel _pClassLabel;
    public UILabel _gClassLabel;
    public UILabel _sClassLabel;
    public UILabel _bClassLabel;

    public GameObject _allIcon;
    public GameObject _pClassIcon;
    public GameObject _gClassIcon;
    public GameObject _sClassIcon;
    public GameObject _bClassIcon;

    //정렬버튼 버튼
    public UIButton _allBtn;
    public UIButton _pClassBtn;
    public UIButton _gClassBtn;
    public UIButton _sClassBtn;
    public UIButton _bClassBtn;

    [Header("GearInfo")]
    public UILabel _hpvalue;
    public UILabel _spvalue;
    public UILabel _mfcvalue;
    public UILabel _ebvalue;
    public UILabel _ibvalue;
    public UILabel _scvalue;
    public UILabel _wbcvalue;
    public UILabel _mmvalue;

    public GameObject _gearinfo;

    //페이지 스크롤바
    public PageScrollGUI _pageScrollGUI;

    #endregion

    GameObject _planeObj;

    #region IPopup member

    public IPopup getInstance()
    {
        return this;
    }

    void OnEnable()
    {
        // Registers with the popup manager each time the object becomes active; Close pops it.
        PopupManager.getInstance.Push(this);
    }

    #endregion


    #region public method
    /// <summary>
    /// 가젯 리스트를 보는 씬을 실행시킨다
    /// </summary>
    public void ShowGearListGUI(EventCall closeCallback, string gearClass = "All")
    {
        gameObject.SetActive(true);
        //프리뷰 카메라를 활성화시킨다
        CamControl.camControl.nguiCam.orthographic = true;
        // Adds the Gear layer to the NGUI camera. The bit is set with OR, so repeated calls leave
        // it set once for Close to clear.
        CamControl.camControl.nguiCam.cullingMask |= 1 << LayerMask.NameToLayer("Gear");

        // A null callback keeps the one already stored, which the filter buttons rely on.
        if (closeCallback != null)
            callback = closeCallback;

        _planeList.Clear();
        RemoveBundles();
        
        //총 갯수
        for (int i = 1; i <= 110; i++)
        {
            // Plane infos are read for the fixed ids 1 to 110.
            _planeList.Add(PlaneManager.instance.GetPlaneInfo(i));
        }

        if (gearClass != "All")
        {
            // Keeps the entries whose gear class name equals the filter string, such as "P" or
            // "G".
            _planeList = _planeList.FindAll((planeclass) => planeclass.gearClass.ToString() == gearClass);
        }

        SetSortIcon(_sortKind);
        InitListGUISystem();

        // The page count is the list size divided by 9, rounded up: 110 entries give 12 full pages
        // plus 1, so 13.
        _pageScrollGUI.SetPageList((_planeList.Count / 9) + (_planeList.Count % 9 == 0? 0 : 1), SetPage);
    }

    private void SetPage(int page)
    {
        // Pages from the scroller count from 1 and table indices from 0. The grid is rebuilt only
        // when the page changes.
        if(_currentTableIndex != page - 1)
        {
            _currentTableIndex = page - 1;
            CreateTable(_currentTableIndex);
        }
    }

    /// <summary>
    /// 인벤토리 시스템 초기화
    /// </summary>
    void InitListGUISystem()
    {
        // Starts on the first table, which matches page 1, so a later SetPage(1) does not rebuild
        // it.
        _currentTableIndex = 0;

        CreateTable(_currentTableIndex);
    }

    void CreateTable(int index , string gearclass = "All")
    {
        RemoveBundles();
        // A negative index just leaves the grid empty.
        if (index < 0) return;

        // One table holds height times width cells. For example, with a 3 by 3 table and 110
        // entries, index 12 starts at 108 and the clamp gives 2 cells. An index past the end gives
        // 0, and nothing is built.
        int cellCountOfTable = _tableHeightCellCount * _tableWidthCellCount;

        // 현재 테이블 인덱스
        int startIndex = index * cellCountOfTable;
        // 테이블 셀 갯수 
        int cellCount = Mathf.Clamp(_planeList.Count - (index * cellCountOfTable), 0, cellCountOfTable);

        if (cellCount > 0)
        {
            _planeCells = new PlaneCell[cellCount];
            // lastIndex is inclusive, hence the minus one.
            StartCoroutine(CreateCells(_uiGrid, startIndex, startIndex + cellCount - 1));
        }
    }
    IEnumerator CreateCells(UIGrid table, int startIndex, int lastIndex)
    {
        // The loading box stays up until the grid has been repositioned at the end.
        MessageBox.instance.PlayLoadingBox(true);

        List<int> collections = PlaneInventory.instance.collectionList;
        int cellIndex = 0;
        for (int i = startIndex; i <= lastIndex; i++)
        {
            GameObject obj = Instantiate(_cellPrefab);

            Transform cellTrans = obj.transform;
            cellTrans.parent = table.transform;
            cellTrans.localScale = Vector3.one;
            // Cells start at a provisional spot; the grid repositions them after one frame.
            cellTrans.localPosition = new Vector3(cellIndex, -1024, 0);
            cellTrans.localRotation = Quaternion.identity;

            PlaneCell planeCell = obj.GetComponent<PlaneCell>();
            // The last argument is true for plane kinds missing from the inventory's collection
            // list.
            planeCell.SetPlaneCell(_planeList[i], null, false, !collections.Contains(_planeList[i].planeKind));

            // The level and assemble-count displays are hidden in this view.
            planeCell._level.transform.parent.gameObject.SetActive(false);
            planeCell._assembleCountText.transform.parent.gameObject.SetActive(false);

            UIButton button = cellTrans.GetComponent<UIButton>();
            // Clears any onClick entries from the prefab so only the handler added here runs.
            button.onClick.Clear();
            EventDelegate.Parameter param = new EventDelegate.Parameter();
            param.obj = planeCell;
            param.expectedType = typeof(PlaneCell);
            // SelectPlaneCell is found by its name, so renaming it breaks the click. The cell
            // itself is passed as its one parameter.
            EventDelegate buttonEvent = new EventDelegate(this, "SelectPlaneCell");
            buttonEvent.parameters[0] = param;
            EventDelegate.Add(button.onClick, buttonEvent);
            _planeCells[cellIndex] = planeCell;
            cellIndex++;
        }

        // Waits one frame so the new children are in place before the grid repositions.
        yield return null;

        table.repositionNow = true;

        MessageBox.instance.PlayLoadingBox(false);
    }
    #endregion
    #region private method

    void RemoveBundles()
    {
        if (_planeCells != null && _planeCells.Length > 0)
        {
            for (int i = 0; i < _planeCells.Length; i++)
            {
                // Slots not yet filled by CreateCells are skipped.
                if (_planeCells[i] != null)
                    Destroy(_planeCells[i].gameObject);
            }
        }
        _planeCells = null;
    }

    /// <summary>
    /// 인벤토리 셀을 선택했을때
    /// </summary>
    public void SelectPlaneCell(PlaneCell planeCell)
    {
        // Copies the cell's eight total stats into the info labels. It then opens the panel at the
        // cell's position and replays its scale tween from the start.
        if(planeCell._planeInfo != null)
        {
            _hpvalue.text = planeCell._planeInfo.totalHp.ToString();
            _spvalue.text = planeCell._planeInfo.totalSp.ToString();
            _mfcvalue.text = planeCell._planeInfo.totalMissileFullCount.ToString();
            _ebvalue.text = planeCell._planeInfo.totalExpBonus.ToString();
            _ibvalue.text = planeCell._planeInfo.totalImportBonus.ToString();
            _scvalue.text = planeCell._planeInfo.totalSkillCoolTimeBonus.ToString();
            _wbcvalue.text = planeCell._planeInfo.totalWorkmanshipBonus.ToString();
            _mmvalue.text = planeCell._planeInfo.totalMissileMinimum.ToString();

            _gearinfo.transform.position = planeCell.transform.position;
            // The cell's plane object stays hidden while the panel is open; GearInfoClose shows
            // this same object again.
            _planeObj = planeCell._obj;
            _planeObj.SetActive(false);
            _gearinfo.SetActive(true);
            _gearinfo.GetComponent<TweenScale>().ResetToBeginning();
            _gearinfo.GetComponent<TweenScale>().PlayForward();
        }
    }
    /// <summary>
    /// 가젯 리스트 창을 닫는다
    /// </summary>
    public void Close()
    {
        PopupManager.getInstance.Pop();
        SoundManager.instance.PlayButtonSound();
        CamControl.camControl.nguiCam.orthographic = false;
        // XOR toggles the Gear bit, which clears it when ShowGearListGUI has set it.
        CamControl.camControl.nguiCam.cullingMask ^= 1 << LayerMask.NameToLayer("Gear");

        // The callback runs once and is cleared before the popup is destroyed.
        if (callback != null)
        {
            callback();
            callback = null;
        }

        DestroyGUI();
    }

    public void DestroyGUI()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// 정렬
    /// </summary>
    public void AllSort()
    {
        // Nothing happens while the current list is empty or when this filter is already active.
        if (_planeList.Count == 0)
            return;

        if(_sortKind == SortKind.AllSort)
        {
            return;
        }
        else
        {
            _sortKind = SortKind.AllSort;
            SetSortIcon(_sortKind);
        }

        SoundManager.instance.PlayButtonSound();
        // Rebuilding the list with a new filter also resets the view to the first page. The null
        // passed here keeps the stored close callback.
        ShowGearListGUI(null, "All");
    }

    /// <summary>
    /// The class sort methods follow the same pattern as AllSort, each with its own filter letter.
    /// </summary>
    public void PClassSort()
    {

        if (_planeList.Count == 0)
            return;

        if (_sortKind == SortKind.PClassSort)
        {
            return;
        }
        else
        {
            _sortKind = SortKind.PClassSort;
            SetSortIcon(_sortKind);
        }

        SoundManager.instance.PlayButtonSound();
        ShowGearListGUI(null, "P");
    }

    public void GClassSort()
    {
        if (_planeList.Count == 0)
            return;

        if (_sortKind == SortKind.GClassSort)
        {
            return;
        }
        else
        {
            SoundManager.instance.PlayButtonSound();
            _sortKind = SortKind.GClassSort;
            SetSortIcon(_sortKind);
        }

        ShowGearListGUI(null, "G");
    }

    public void SClassSort()
    {

        if (_planeList.Count == 0)
            return;

        if (_sortKind == SortKind.SClassSort)
        {
            return;
        }
        else
        {
            SoundManager.instance.PlayButtonSound();
            _sortKind = SortKind.SClassSort;
            SetSortIcon(_sortKind);
        }
            
        ShowGearListGUI(null, "S");
    }
    public void BClassSort()
    {

        if (_planeList.Count == 0)
            return;

        if (_sortKind == SortKind.BClassSort)
        {
            return;
        }
        else
        {
            SoundManager.instance.PlayButtonSound();
            _sortKind = SortKind.BClassSort;
            SetSortIcon(_sortKind);
        }

        ShowGearListGUI(null, "B");
    }

    /// <summary>
    /// 정렬버튼의 styling을 변경
    /// </summary>
    void SetSortIcon(SortKind sortKind)
    {
        // The active filter's button gets full opacity and its icon is shown. Every other button
        // is drawn at half alpha with its icon hidden.
        switch (sortKind)
        {
            case SortKind.AllSort:

                _pClassBtn.defaultColor = new Color(1,1,1,0.5f);
                _gClassBtn.defaultColor = new Color(1,1,1,0.5f);
                _sClassBtn.defaultColor = new Color(1, 1, 1, 0.5f);
                _bClassBtn.defaultColor = new Color(1, 1, 1, 0.5f);
                _allBtn.defaultColor = Color.white;

                _pClassIcon.SetActive(false);
                _gClassIcon.SetActive(false);
                _sClassIcon.SetActive(false);
                _bClassIcon.SetActive(false);
                _allIcon.SetActive(true);
                break;

            case SortKind.GClassSort:

                _gClassBtn.defaultColor = Color.white;
                _pClassBtn.defaultColor = new Color(1, 1, 1, 0.5f);
                _sClassBtn.defaultColor = new Color(1, 1, 1, 0.5f);
                _bClassBtn.defaultColor = new Color(1, 1, 1, 0.5f);
                _allBtn.defaultColor = new Color(1, 1, 1, 0.5f);

                _pClassIcon.SetActive(false);
                _sClassIcon.SetActive(false);
                _bClassIcon.SetActive(false);
                _allIcon.SetActive(false);
                _gClassIcon.SetActive(true);

                break;
            case SortKind.PClassSort:

                _pClassBtn.defaultColor = Color.white;
                _sClassBtn.defaultColor = new Color(1, 1, 1, 0.5f);
                _bClassBtn.defaultColor = new Color(1, 1, 1, 0.5f);
                _gClassBtn.defaultColor = new Color(1, 1, 1, 0.5f);
                _allBtn.defaultColor = new Color(1, 1, 1, 0.5f);

                _pClassIcon.SetActive(true);
                _gClassIcon.SetActive(false);
                _sClassIcon.SetActive(false);
                _bClassIcon.SetActive(false);
                _allIcon.SetActive(false);

                break;

            case SortKind.SClassSort:
                _sClassBtn.defaultColor = Color.white;
                _pClassBtn.defaultColor = new Color(1, 1, 1, 0.5f);
                _bClassBtn.defaultColor = new Color(1, 1, 1, 0.5f);
                _gClassBtn.defaultColor = new Color(1, 1, 1, 0.5f);
                _allBtn.defaultColor = new Color(1, 1, 1, 0.5f);

                _sClassIcon.SetActive(true);
                _gClassIcon.SetActive(false);
                _pClassIcon.SetActive(false);
                _bClassIcon.SetActive(false);
                _allIcon.SetActive(false);

                break;
            case SortKind.BClassSort:
                _bClassBtn.defaultColor = Color.white;
                _sClassBtn.defaultColor = new Color(1, 1, 1, 0.5f);
                _pClassBtn.defaultColor = new Color(1, 1, 1, 0.5f);
                _gClassBtn.defaultColor = new Color(1, 1, 1, 0.5f);
                _allBtn.defaultColor = new Color(1, 1, 1, 0.5f);

                _bClassIcon.SetActive(true);
                _gClassIcon.SetActive(false);
                _sClassIcon.SetActive(false);
                _pClassIcon.SetActive(false);
                _allIcon.SetActive(false);
                break;
        }
    }
    #endregion


    /// <summary>
    /// Hides the info panel and brings back the plane object that SelectPlaneCell hid.
    /// SelectPlaneCell must have run first.
    /// </summary>
    public void GearInfoClose()
    {
        _gearinfo.SetActive(false);
        _planeObj.SetActive(true);
    }

}
