/*
 * Base for floating vessels. Start fixes the rigidbody's mass at 390 and its drag at 0.2.
 * FixedUpdate pushes the body up while it is below heightAboveWater. Update calls the subclass's
 * Run once the model has started, or on every frame when there is no model.
 */
using UnityEngine;

public abstract class VesselController : MonoBehaviour 
{
    public float heightAboveWater;
    public int shipsBowIndex; //high index
    public int shipsSternIndex;
    public int shipsLarboardIndex;
    public int shipsStarboardIndex;
    public WaterControler water;

    public float acceleration;
    public float reacting = 0.015f;
    public float reactMultiplier = 2f;
    public Car model;

    public Rigidbody rigidbody;

    protected int swimFaze;
    protected bool start;
    protected float timeFromStart;

    private void Start()
    {
        rigidbody.mass = 390;
        rigidbody.drag = 0.2f;
    }

    private void InteractWithWater()
    {
    }

    protected virtual void Run()
    {
    }

    private void FixedUpdate()
    {
        if (this.transform.position.y < heightAboveWater)
        {
            float reversePosY = this.transform.position.y + 0.42f;
            // The upward force falls linearly from 5000 at y = -0.42 to 1000 at y = 0.86, so y =
            // 0.22 gives t = 0.5 and a force of 3000. Lerp clamps t, so anything lower gets 5000
            // and anything higher gets 1000.
            float forceValue = Mathf.Lerp(5000, 1000f, reversePosY / 1.28f);
            rigidbody.AddForce(new Vector3(0, forceValue , 0));
            return;
        }
    }

    private void Update()
    {
        if (model && !model.started)
        {
            InteractWithWater();
            return;
        }

        Run();
    }
}
