/*
 * Creates a container object that holds one run of plane cells. The cells are laid out along a
 * sort direction under a table, and each is bound to a slice of a plane list.
 */
using UnityEngine;
using System.Collections.Generic;

public class CellBundle : MonoBehaviour
{
    private List<PlaneCell> _planeCells = new List<PlaneCell>();

    public static CellBundle InstantiateBundle(LayerMask layer)
    {
        CellBundle bundle;

        bundle = new GameObject("CellBundle").AddComponent<CellBundle>();
        bundle.gameObject.layer = layer;

        return bundle;
    }

    public void CreateCells(GameObject cellPrefab, int bundleIndex, UIDraggableCamera cam, int cellCount, float sortDirCellSize, int cellMaxCount, UITable table, Vector3 cellSortDir, List<PlaneInfo> planeList, bool isInventory)
    {
        Transform bundleTransform = transform;
        bundleTransform.parent = table.transform;
        bundleTransform.localScale = Vector3.one;

        // 현재 번들 index
        int thisIndex = bundleIndex * cellMaxCount;
        // For example, with bundleIndex 2, cellMaxCount 10 and cell size 100, the bundle sits 2000
        // units along cellSortDir and its cells read from planeList[20] onward.
        bundleTransform.localPosition = cellSortDir * thisIndex * sortDirCellSize;

        // Only the references are cleared; earlier cell objects are not destroyed here.
        if(_planeCells.Count > 0) _planeCells.Clear();

        for (int i = 0; i < cellCount; i++)
        {
            GameObject obj = Instantiate(cellPrefab);

            Transform t = obj.transform;
            t.parent = bundleTransform;
            t.localScale = Vector3.one;
            t.localPosition = cellSortDir * i * sortDirCellSize;

            PlaneCell planeCell = obj.GetComponent<PlaneCell>();
            // planeList must hold at least thisIndex + cellCount entries.
            planeCell.SetPlaneCell(planeList[thisIndex + i], cam, isInventory, false);
            
            _planeCells.Add(planeCell);
        }
    }
    public void PlaneInfoTest(PlaneInfo planeInfo) {

    }

    public List<PlaneCell> planeCells
    {
        get { return _planeCells; }
    }
}
