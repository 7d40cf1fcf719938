/*
 * A pool that fills itself by instantiating prefabs in turn, cycling through the prefabs array,
 * and that creates one new instance whenever a request finds it empty.
 */
using System;
using UnityEngine;

public class InstancePool : Pool{
	public GameObject[] prefabs; 

	int spawnedPrefabNum = 0;
	int prefabCount;

	public override void Init(int size){
		if(anchor == null){
			anchor = transform;
		}

		poolItems.Capacity = size;

		prefabCount = prefabs.Length;
		// Creates only the missing count; with prefabs A and B and a size of 3, it creates A, B,
		// A.
		for(int i = poolItems.Count; i < size; i++){
			CreateItem();
		}

		InitItems();
	}

	public override void Init(){
		prefabCount = prefabs.Length;
		base.Init();
	}

	void CreateItem(){
		// Needs at least one prefab, and each prefab needs a PoolItem component.
		GameObject go = (GameObject)Instantiate(prefabs[spawnedPrefabNum]);
		PoolItem item = go.GetComponent<PoolItem>();
		item.Init(this);
		poolItems.Add(item);
		go.transform.parent = anchor;
		spawnedPrefabNum++;
		if(spawnedPrefabNum >= prefabCount){
			spawnedPrefabNum = 0;
		}
	}

	public override T GetRandomItem<T>(){
		if(poolItems.Count == 0){
			CreateItem();
		}

		return base.GetRandomItem<T>();
	}

	public override T GetItem<T>(int slot){
		if(poolItems.Count == 0){
			CreateItem();
		}
		// Unlike the base class, an out-of-range slot takes the item at slot 0 instead of
		// returning null.
		if(poolItems.Count <= slot){
			return (T)(poolItems.Pop(0) as T);
		}

		return (T)(poolItems.Pop(slot) as T);
	}
}
