/*
 * Lazily creates one GameObject kept across scene loads and hands out its transform; every call
 * after the first returns the same transform.
 */
using UnityEngine;

public static class PersistentAnchor {
	static Transform anchor;
	static bool created = false;

	public static Transform Get(){
		if(!created){
			Create();
			return anchor;
		}else{
			return anchor;
		}
	}

	public static void Create(){
		if(!created){
			GameObject go = new GameObject("PersistentAnchor");

			GameObject.DontDestroyOnLoad(go);

			anchor = go.transform;
			created = true;
		}
	}
}
