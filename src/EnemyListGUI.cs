// The game's own enemy list of the mission info panel (ScenarioInfoGUI): one cell with name and model for each kind of enemy gear in the mission.
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Cells are made from _cellPrefab in the grid, one per enemy gear kind (ID 0 means none), and
/// removed with their models by RemoveCell.
/// </summary>
public class EnemyListGUI : MonoBehaviour
{
	public UIGrid _grid;
	public GameObject _cellPrefab;

	private List<GameObject> _cells = new List<GameObject>();

	public void SetEnemyList(int[] enemys)
	{
		RemoveCell();

		List<int> shown = new List<int>();
		for (int i = 0; i < enemys.Length; i++)
		{
			int templateID = enemys[i];
			if (templateID <= 0 || shown.Contains(templateID))
			{
				continue;
			}
			shown.Add(templateID);

			GameObject cell = Instantiate(_cellPrefab);
			Transform cellTrans = cell.transform;
			cellTrans.parent = _grid.transform;
			cellTrans.localPosition = Vector3.zero;
			cellTrans.localScale = Vector3.one;
			cellTrans.localRotation = Quaternion.identity;
			cell.SetActive(true);

			UILabel nameLabel = cell.GetComponentInChildren<UILabel>();
			if (nameLabel != null)
			{
				nameLabel.text = TextLanguage.GetText(Calculator.TemplateIDToPrefabName(templateID));
			}

			PlaneManager.instance.PlaneKindToPrefabInstance(templateID, delegate(GameObject model) { SetModel(cellTrans, model); });
			_cells.Add(cell);
		}

		_grid.Reposition();
	}

	void SetModel(Transform cellTrans, GameObject model)
	{
		Transform modelTrans = model.transform;
		modelTrans.parent = cellTrans;
		modelTrans.localPosition = Vector3.zero;
		modelTrans.localEulerAngles = new Vector3(20f, -120f, 0f);
		modelTrans.localScale *= 0.1f;

		PlaneModel planeModel = model.GetComponent<PlaneModel>();
		if (planeModel != null && planeModel._boosterEffects != null)
		{
			planeModel._boosterEffects.gameObject.SetActive(false);
		}
	}

	/// <summary>Destroys the cells and the enemy models in them.</summary>
	public void RemoveCell()
	{
		for (int i = 0; i < _cells.Count; i++)
		{
			if (_cells[i] != null)
			{
				Destroy(_cells[i]);
			}
		}
		_cells.Clear();
	}
}
