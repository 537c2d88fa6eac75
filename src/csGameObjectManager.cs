using UnityEngine;

//전체 게임에서 오브젝트를 관리하는 매니저입니다.
public class csGameObjectManager{
	//기본 경로들입니다.
	string mPrefabPath = "Prefabs";
	string mParticlePath = "Particles/";
	
	public csGameObjectManager() {

	}

	static csGameObjectManager _instance = null;
	/// <summary>
	/// Lazily creates one shared manager on first call; it is not a MonoBehaviour, so it survives
	/// scene loads.
	/// </summary>
	public static csGameObjectManager GetInstance() {
		if(_instance == null)
		{
			_instance = new csGameObjectManager();
		}
		return _instance;
	}

	//지정된 gameObject의 차일드 오브젝트를 반환합니다.
	//문자열로 검색 합니다.
	public GameObject GetChildObjectFromObjectString(GameObject _gameObject, string _childName){
		Transform transform = _gameObject.GetComponent<Transform>();
		// Only direct children are searched, not grandchildren; the first match by name wins and
		// null means none matched.
		foreach (Transform child in transform) {
			if( child.gameObject.name == _childName)
			{
				return child.gameObject;
			}
		}
		
		return null;	
	}

	//해당 하는 prefab_path 로부터 gameObject를 clone하여 얻어옵니다.
	public GameObject GetGameObjectFromPrefabString(string _prefabName, string _subdir = "") {
		GameObject obj;

		// The resource path is "Prefabs" + subdir + "/" + name, so a call with no subdir loads
		// "Prefabs/name"; a subdir must start with "/" to form a folder.
		obj = GameObject.Instantiate(Resources.Load(mPrefabPath+_subdir+"/"+_prefabName, typeof(GameObject))) as GameObject;
		return obj;
	}

	//파티클을 _particleName 을 이용하여 얻어냅니다.
	public GameObject GetParticleFromParticleName(string _particleName) {
		GameObject obj;
		obj = GameObject.Instantiate(Resources.Load(mParticlePath+_particleName, typeof(GameObject))) as GameObject;

		return obj;
	}
}
