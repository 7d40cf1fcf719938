/*
 * Remembers its pool from Init; Remove cancels pending Invoke calls and returns the item to that
 * pool.
 */
using UnityEngine;

public class PoolItem : MonoBehaviour {

	Pool pool;

	public virtual void Init(Pool pool){
		this.pool = pool;
	}

	public virtual void ResetItem(){
	}

	public virtual void Remove(){
		CancelInvoke();
		pool.PlaceItem(this);
	}
}
