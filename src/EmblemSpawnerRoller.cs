/*
 * Each frame, sets its x to the tier list's x divided by the camera's field of view, keeping y and
 * z.
 */
using UnityEngine;

public class EmblemSpawnerRoller : MonoBehaviour {
  public Transform tierList;
  public Camera cam;
  public Transform[] tier;

  void Update() {
    transform.position =
      new Vector3(tierList.position.x/cam.fieldOfView, transform.position.y, transform.position.z );
  
  }
}
