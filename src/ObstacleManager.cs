using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 맵에 배치될 장애물들을 관리하는 스크립트입니다.
/// </summary>
public class ObstacleManager : MonoBehaviour {
	public GameObject[] _obstaclePrefabs; // 장애물의 종류별 프리팹 배열.

	private float _currentCreateTime; // 현재 장애물 생성 시간.
	private bool _isCreate; // 생성 여부.
	/// <summary>
	/// Used both as the spawn distance ahead of the target and the hide distance behind it.
	/// </summary>
	private float _showHideRadius = 300f; // 장애물 숨기는 반경.
	private int _maxCount = 5; // 종류별 최대 갯수.
	private float _createTime = 5f; // 한번 생성하는 시간.

	public ObstacleKind _obstacleKind; // 현재 스테이지 장애물 종류.
	private Transform _objectsRoot; // 부모 오브젝트.
	private Dictionary<int, List<GameObject>> _objPool = new Dictionary<int, List<GameObject>>(); // 종류별 보유한 오브젝트.
	private List<Transform> _playObstacle = new List<Transform>(); // 이미 생성된 장애물.

	public bool _isEnable = true;


	public void OnDisable() {
		EventFunction.EventPlayStartStep -= Play;
		EventFunction.EventPlayEndStep -= End;
	}

	public void OnEnable () {
		EventFunction.EventPlayStartStep += Play;
		EventFunction.EventPlayEndStep += End;
	}

	private void Play() {
		_isCreate = true;
	}

	private void End( ) {
		_isCreate = false;
	}
	
	// 사용할 장애물 프리팹 설정.
	private void SetObstaclePrefabs(ObstacleKind obstacleKind) {
		_obstacleKind = obstacleKind;
		switch (obstacleKind) {
		case ObstacleKind.GArc:
			_obstaclePrefabs = new GameObject[1];
			_obstaclePrefabs[0] = Resources.Load<GameObject>("Prefab/Obstacle/GArcPillar");
			break;
		case ObstacleKind.Tunnel:
			_obstaclePrefabs = new GameObject[3];
			_obstaclePrefabs[0] = Resources.Load<GameObject>("Prefab/Obstacle/Pillar");
			_obstaclePrefabs[1] = Resources.Load<GameObject>("Prefab/Obstacle/Wall");
			_obstaclePrefabs[2] = Resources.Load<GameObject>("Prefab/Obstacle/LaserRot");
			break;
		}
	}
	
	// 장애물 초기화.
	public void Init(ObstacleKind obstacleKind) {
		// 현재 장애물이 그대로라면, 생성만 초기화.
		if (_obstacleKind == obstacleKind) {
			_isCreate = false;
			_currentCreateTime = 0f;
			// An empty pool means nothing was ever spawned, so there is nothing to hide.
			if (_objPool.Count == 0) {
				return;
			}
			// Pooled objects are only hidden, not destroyed, so the same kind reuses them on the
			// next play.
			for (int i=0; i<_playObstacle.Count; ++i) {
				if (_playObstacle[i].gameObject.activeSelf) {
					_playObstacle[i].gameObject.SetActive(false);
				}
			}
		} else { // 그렇지 않으면 모든걸 초기화.
			if (_objectsRoot != null) { // 장애물 삭제해주기.
				// Destroying the root also destroys every pooled child, so both lists are cleared
				// to drop the dangling references.
				Destroy(_objectsRoot.gameObject);
				_objPool.Clear();
				_playObstacle.Clear();
			}
			// 프리팹 설정.
			SetObstaclePrefabs(obstacleKind);
			// 밑은 장애물이 존재해야지 실행되도록 함.
			if (obstacleKind != ObstacleKind.Null) {
				// Pooled obstacles are parented here, so a single Destroy clears them all on a
				// kind change.
				_objectsRoot = new GameObject("objs").transform;
			}
		}
	}
	
	// 장애물은 행려 스테이지일때만 업데이트.
	public void ObstacleUpdate(Transform target) {
	    // Null leaves _obstaclePrefabs unchanged by SetObstaclePrefabs, so this early return
	    // keeps it from being used.
	    if (_obstacleKind == ObstacleKind.Null) {
			return;
		}
		// 현재 행려기능이 유효하고 생성 상태일때 오브젝트 생성& 삭제
		if(_isEnable && _isCreate) {
			_currentCreateTime += Time.deltaTime;
			if(_currentCreateTime >= _createTime) {
				_currentCreateTime = 0;
				// Random.Range with int bounds excludes the max, so the index is always valid for
				// _obstaclePrefabs. A null result means every kind is at _maxCount with no
				// inactive object, and nothing spawns this tick.
				GameObject obj = GetObstacleObj(Random.Range(0, _obstaclePrefabs.Length));
				if(obj != null) {
					// New obstacles are placed _showHideRadius ahead of the target on z. With 300,
					// a target at z=1000 spawns at 1300 and the obstacle is hidden once the target
					// passes 1600.
					_playObstacle.Add(obj.GetComponent<Obstacle>().SetObstacle(target.position.z + _showHideRadius));
				}
			}

			// 지나간 장애물 비활성화 후 목록에서 제거.
			if(_playObstacle.Count > 0) {
				for(int i= 0; i < _playObstacle.Count; i++) {
					Vector3 v = _playObstacle[i].position;
					// Obstacles more than _showHideRadius behind the target are returned to the
					// pool by deactivating them, which makes them reusable by GetObstacleObj.
					if(v.z <= target.position.z -_showHideRadius) {						
						_playObstacle[i].gameObject.SetActive(false);
						// RemoveAt shifts later items down while i still increments, so an item
						// right after a removed one is not checked this frame; it is caught on a
						// later frame.
						_playObstacle.RemoveAt(i);
					}
				} 
			}						
		}
	}

	// 현재 장애물 얻어오기.
	private GameObject GetObstacleObj(int kindIndex) {
		GameObject obj = null;
		if (_objPool.ContainsKey(kindIndex)) {
			List<GameObject> list = _objPool[kindIndex]; // 종류별 객체 리스트.
			for (int i=0; i<list.Count; i++) { // 현재 종류의 객체리스트 중 풀에서 비활성화된객체 존재시 반환.
				if (!list[i].activeSelf) {
					obj = list[i];
					return obj;
				}
			}
			// 현재 종류의 객체리스트 중 풀에서 비활성화된객체 찾지 못했을 경우.
			if (list.Count < _maxCount) {// 객체 최대 숫자보다 작을시 객체 생성.
				obj = GameObject.Instantiate(_obstaclePrefabs[kindIndex]); // 객체 생성.
				obj.transform.parent = _objectsRoot; // 객체 부모의 트랜스 폼 설정.
				_objPool[kindIndex].Add(obj); // 객체를 리스트에 담기.
				return obj;
			} else {// 사용할 객체 없으면 다른종류의 객체 반환.
				// This kind is full with none free, so any other kind with a free or creatable
				// object is used instead.
				obj = OtherObstacle(kindIndex);
				return obj;
			}
		} else {
			obj = GameObject.Instantiate(_obstaclePrefabs[kindIndex]);
			obj.transform.parent = _objectsRoot;
			_objPool.Add(kindIndex, new List<GameObject>{obj});
			return obj;
		}
	}

	// 다음 오브젝트 계산.
	private GameObject OtherObstacle (int ignorKindIndex) {
		GameObject obj = null;
		for(int i = 0; i < _obstaclePrefabs.Length; i++) {
			if(ignorKindIndex == i){ // 이미 객체가 위험하다고 탐색한 인덱스는 제거.
				continue;
			}
			if(_objPool.ContainsKey(i)){
				List<GameObject> list = _objPool[i]; // 종류별 객체 리스트.
				for(int x =0; x < list.Count; x++) {
					if(!list[x].activeSelf) {
						obj = list[x];
						return obj;
					}
				}
				if(list.Count < _maxCount){ // 객체 최대 숫자보다 작을시 객체 생성.
					obj = GameObject.Instantiate(_obstaclePrefabs[i]);
					obj.transform.parent = _objectsRoot;
					_objPool[i].Add(obj);
					return obj;
				} else { //최대 숫자의 경우에는 그냥 재사용하기.
					// A full kind is skipped. If every other kind is also full, obj stays null and
					// the caller spawns nothing.
					continue; // 그냥 넘어가도 그 다음 종류의 객체에서 없을경우 같은 종류 객체라도 돌려 막기때문에 continue.
				}
			} else { // 사용할 객체가 하나도 없을 경우 생성.
				obj = GameObject.Instantiate(_obstaclePrefabs[i]);
				obj.transform.parent = _objectsRoot;
				_objPool.Add(i, new List<GameObject>{obj});
				return obj;
			}
		}
		return obj;
	}
}
