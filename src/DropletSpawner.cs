/*
 * Spawns randomly sized and placed droplets under this transform at random intervals while
 * startSpawn is set. A droplet is reused once it outlives maxLiveTime, and a new one is
 * instantiated only if none is free. Each frame every droplet's age, alpha and amplitude are
 * written to its material.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class DropletSpawner : MonoBehaviour {

	public GameObject dropletPrefab;
	public float maxLiveTime;
	public float spawnTimeRange;
	public float scaleRange;
	public bool startSpawn;
	public int maxDroplets;

	private List<Droplet> droplets = new List<Droplet>();

	private float timeToNextSpawn;
	private float timeFromLastSpawn;
	private float startScale = 0.05f;

	/// <summary>
	/// Holds the per-droplet timer and shader values kept between frames.
	/// </summary>
	private class Droplet{
		public Transform reference;
		public float liveTime;
		public bool active;
        public float alpha;
        public float amplitude;
		public Droplet(Transform t, float ti, float alpha, float amplitude){
            reference = t;
			liveTime = ti;
			active = true;
            this.alpha = alpha;
            this.amplitude = amplitude;
		}
	}

	void Start () {
	}

	void SpawnDroplet(){
		// timeToNextSpawn starts at 0, so the first spawn happens on the first frame in which time
		// has passed.
		if(timeFromLastSpawn > timeToNextSpawn){
			bool activeFound = false;
			int droplet = -1;
			for(int i = 0; i < droplets.Count; i++){
				// The first droplet past maxLiveTime is recycled instead of creating a new object.
				if(droplets[i].liveTime > maxLiveTime){
					activeFound = true;
					droplet = i;
					break;
				}
			}
			if(!activeFound){
				GameObject spawnedDroplet = (GameObject)Instantiate(dropletPrefab);
				spawnedDroplet.transform.parent = transform;
				// The scale is random from 0 to scaleRange + 0.05. With scaleRange 0.2, that is up
				// to 0.25.
				spawnedDroplet.transform.localScale = Vector3.one * Random.Range(0.0f , scaleRange + startScale);
				spawnedDroplet.transform.localPosition = new Vector3(Random.Range(-1.0f, 1.0f), Random.Range(-0.5f, 0.5f), 1.0f);
                spawnedDroplet.transform.localEulerAngles = new Vector3(0, 180, 0);
				droplets.Add(new Droplet(spawnedDroplet.transform, 0, Random.Range(0.75f, 1.25f), Random.Range(0.01f, 1f)));
			}
			else{
				droplets[droplet].reference.localScale = Vector3.one * Random.Range(0.0f , scaleRange + startScale);
				droplets[droplet].reference.localPosition = new Vector3(Random.Range(-1.0f, 1.0f), Random.Range(-0.5f, 0.5f), 1.0f);
				droplets[droplet].liveTime = 0;
                droplets[droplet].alpha = Random.Range(0.75f, 1.25f);
                droplets[droplet].amplitude = Random.Range(0.01f, 1f);
                droplets[droplet].active = true;
			}
			// The next gap is random from 0.1 s to spawnTimeRange.
			timeToNextSpawn = Random.Range(0.1f, spawnTimeRange);
			timeFromLastSpawn = 0;
		}
	}

	void UpdateDroplets(){
		for(int i = 0; i < droplets.Count; i++){
			droplets[i].liveTime += Time.deltaTime;
			Renderer rend = droplets[i].reference.GetComponent<Renderer>();
			// Reading material gives each droplet its own material copy, so its values don't
			// affect other droplets.
			rend.material.SetFloat("_timeFromScript", droplets[i].liveTime);
            rend.material.SetFloat("_alpha", droplets[i].alpha);
            rend.material.SetFloat("_Amplitude", droplets[i].amplitude);
			if(droplets[i].liveTime > maxLiveTime) droplets[i].active = false;
		}
	}
	
	void Update () {
		if(startSpawn){
			timeFromLastSpawn += Time.deltaTime;

			UpdateDroplets();

			// Spawning is tried while the count equals maxDroplets, so with maxDroplets 10 an
			// eleventh droplet can be created. Above that count no spawn or reuse happens.
			if(droplets.Count <= maxDroplets)
				SpawnDroplet();
		}
	}
}
