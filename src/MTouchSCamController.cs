/*
 * Delivers touch input to the MultiTouchable objects under each finger. On a touch's Began phase,
 * Update raycasts from the camera, limited by distance and the layer mask, and binds the hit
 * MultiTouchable to the finger id. Moved phases then go to that bound object as drags, and Ended
 * or Canceled sends a touch-up and drops the binding. Stationary touches are ignored. Clear and
 * Toggle release every bound object with a forced touch-up.
 */
using UnityEngine;
using System.Collections.Generic;

public class MTouchSCamController : MonoBehaviour
{	
    private MultiTouchable touchedObject;
    public Camera cam;

    private Touch touch;
    private RaycastHit hit;
    private Ray ray;

    public LayerMask layerMask;
    private int layerMaskVal;

    public int distance = 100;
    
    private Dictionary<int, MultiTouchable> touchedObjects = new Dictionary<int, MultiTouchable>();                    
	
    private void Awake()
    {
        Input.multiTouchEnabled = true;
        // The mask is read only once here, so changing layerMask later has no effect on raycasts.
        layerMaskVal = layerMask.value;
    }

    private void Start()
    {
        if (!cam)
        {
            cam = Camera.main;
        }
    }

    private void Update()
    {        
        for (int tCount = 0; tCount < Input.touchCount; tCount++)
        {
            touch = Input.GetTouch(tCount);
            switch (touch.phase)
            {                
                case TouchPhase.Ended:
                case TouchPhase.Canceled:
                    if (touchedObjects.ContainsKey(touch.fingerId))
                    {
                        touchedObject = touchedObjects[touch.fingerId];
                        if (touchedObject)
                        {
                            // The binding is removed even if the object was destroyed, in which
                            // case no touch-up is sent.
                            touchedObject.OnTouchUp(touch.position);    
                        }
                        touchedObjects.Remove(touch.fingerId);
                    }

                    break;
                case TouchPhase.Moved:
                    if (touchedObjects.ContainsKey(touch.fingerId))
                    {
                        touchedObject = touchedObjects[touch.fingerId];
                        if (touchedObject)
                        {
                            touchedObject.OnTouchDrag(touch.position); 
                        }
                        else
                        {
                            // A destroyed object's binding is dropped here, so later phases of
                            // this finger are ignored.
                            touchedObjects.Remove(touch.fingerId);
                        }
                    }
                    break;
                case TouchPhase.Began:                                                        
                    ray = cam.ScreenPointToRay(touch.position); 
                    hit = new RaycastHit();

                    //collision with mask == only appropriate objects will be found
                    if (Physics.Raycast(ray, out hit, distance, layerMaskVal))
                    {                                             
                        touchedObject = hit.transform.GetComponent<MultiTouchable>();
                        if (touchedObject)
                        {
                            // Dictionary.Add below throws if this finger id is still bound. A
                            // finger can therefore be bound again only after its previous touch
                            // has ended, been canceled or been cleared.
                            touchedObject.OnTouchDown(touch.position);
                            //important! when touch ends, we need to raise touch up event to single item. 
                            //So we will rememeber touched objects bound to finger id's
                            touchedObjects.Add(touch.fingerId, touchedObject);
                        }                                                                        
                    }
                    break;
            }
        }
    }

    public void Toggle(bool enable)
    {
        gameObject.SetActive(enable);

        if (!enable)
        {
            // Update stops running while the object is inactive, so pending Ended phases would be
            // missed. Forcing a touch-up here leaves no object stuck in a pressed state.
            Clear();
        }
    }

    public void Clear()
    {
        foreach (var touchable in touchedObjects.Values)
        {
            touchable.OnForceTouchUp();          
        }

        touchedObjects.Clear();
    }

    public bool IsActive()
    {
        // activeSelf reflects only this object's own flag, not whether a parent is inactive.
        return gameObject.activeSelf;
    }
}
