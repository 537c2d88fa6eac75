/*
 * Keeps countdowns keyed by string. Each frame, Update subtracts the frame time from every entry.
 * Entries that reach zero are removed, and ChangeState is called with their key. GetHeroAnyTime
 * returns the time left, or 0 for an unknown key.
 */
using System.Collections.Generic;
using UnityEngine;

public class csSuperDevTEST : MonoBehaviour {

	private Dictionary<string, float> container = new Dictionary<string, float>( );

	void Start () {

	}

	void Update () {

		// The keys are copied first because entries are removed and reassigned inside the loop.
		foreach ( string key in new List<string>( container.Keys ) ){
			float value = container[key] - Time.deltaTime;

			if(value <= 0){
				container.Remove( key );
				ChangeState(key);
			}else{
				container[key] = value;
			}
		}
	}

	public void ChangeState(string _key){
	}

	public float GetHeroAnyTime(string _key){
		if(!container.ContainsKey(_key)){
			return 0f;
		}
		
		return container[_key];
	}

	public void AddHeroTime(string _key , float _time){
	}

	public void SaveDataTimeXML(){
	}

	public void LoadDataTimeXML(){
	}

}
