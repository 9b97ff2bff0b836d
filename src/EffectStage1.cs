/*
 * Spawns effect prefabs. effectAttach picks one of four prefab names at random and creates num
 * copies at height 100, at random x and z within ±100 and with a random yaw. Start calls it with
 * four.
 */
using UnityEngine;

public class EffectStage1 : MonoBehaviour {

	public static int effectNumber = 5;

	int effectID;

	void Start () {
		effectAttach(4);
	}
	
	public void effectAttach(int num){
		// Integer Random.Range excludes the upper bound, so effectID is 0 to 3 and the else branch
		// handles 3.
		effectID = Random.Range(0, 4);
		string effectName;
		if(effectID == 0){
			effectName = "icePrefab";
		}else if(effectID == 1){
			effectName = "starPrefab";
		}else if(effectID == 2){
			effectName = "waterPrefab";
		}else{
			effectName = "firePrefab";
		}
		for(int i=0; i<num; i++){
			Instantiate(Resources.Load(effectName), 
			     new Vector3(Random.Range(-100f, 100f), 100, Random.Range(-100f, 100f)), 
			     Quaternion.Euler(0, Random.Range(0, 360), 0));
		}
			
	}
	

}
