/*
 * Displays one upgrade part in a menu, spins it on a turntable and plays a purchase animation.
 * ShowUpgrade loads a prefab from Resources by part type and index, parents it under spawnPoint,
 * and places the start, end and pivot transforms for that type. StartAnimateUpgrade blocks menu
 * input, waits until the level popup closes, then sets how many degrees are left to turn. Each
 * frame Update spins animationParent, and Animate moves from the speed-up curve to the slow-down
 * curve, fires the whitewash once, and starts the slide from startPoint to endPoint, which
 * releases input when done. The buyed flag drives global shader gray and blend values every frame.
 */
using System;
using System.Collections;
using UnityEngine;

public class UpgradeContainer : MonoBehaviour
{
    private Vector3 pos;
    public Transform animationParent;
    public Material white;
    public GameObject item;
    public Transform startPoint;
    public Transform endPoint;
    public Transform pivot;

    /// <summary>
    /// Only stores the flag; Update applies the matching shader globals on the next frame.
    /// </summary>
    public void SetBuyed(bool value)
    {
        buyed = value;
    }

    public float idleAnimSpeed;
    public float upgradeAnimSpeed;
    public bool canChange;
    public float angleOffset;
    public AnimationCurve speedUp;
    public float angleSlowOffset;
    public AnimationCurve speedDown;

    public float moveStartAngle;
    public float moveTime;
    public float changeAngle;

    /// <summary>
    /// Degrees still to turn in the purchase spin, reduced by each frame's rotation; positive means
    /// the speed-up phase, zero or below means slow-down.
    /// </summary>
    private float distanceInAngles;
    private float speedMultiplier;

    /// <summary>
    /// Lerp factor from startPoint toward endPoint, driven by the move curve and reset to 0 in
    /// OnEnable.
    /// </summary>
    private float moveXoffset;
    public AnimationCurve move;
    private bool animStarted;
    private bool moveAnim;

    private bool canWhitewash;

    private float startAngle;

    /// <summary>
    /// 1 or 2, chosen in WaitForAnimation; 2 when the spin must cover an extra full turn.
    /// </summary>
    private float rotateMultiplier;

    public float whitewashAngle;
    public float whitewashTime;
    public AnimationCurve whitewashFactor;

    public bool AnimStarted
    {
        get { return animStarted; }
    }

    public Transform spawnPoint;
    public GameObject cam;
    public GameObject levelPopup;

    private bool buyed = false;

    // Use this for initialization
    private void Start()
    {
        pos = animationParent.transform.position;
        moveAnim = false;
    }

    private void OnEnable()
    {
        // Re-enabling puts the part back at startPoint at single speed.
        moveXoffset = 0;
        rotateMultiplier = 1;
    }

    // Update is called once per frame
    private void Update()
    {
        // These are global shader values, so they affect every material that reads them, and they
        // are rewritten every frame.
        if (buyed)
        {
            Shader.SetGlobalInt("_makeGray", 0);
            Shader.SetGlobalFloat("blendingFactor", 1);
        }
        else
        {
            Shader.SetGlobalInt("_makeGray", 1);
            Shader.SetGlobalFloat("blendingFactor", 0.5f);
        }

        // Example: idleAnimSpeed 20, upgradeAnimSpeed 100, speedMultiplier 0.5, rotateMultiplier
        // 2, deltaTime 0.02 gives (20 + 100) × 0.02 = 2.4 degrees this frame.
        var localY = (idleAnimSpeed + upgradeAnimSpeed * speedMultiplier * rotateMultiplier) * Time.deltaTime;
        animationParent.Rotate(0, localY, 0);
        // Position is recomputed every frame from moveXoffset, so any other change to
        // animationParent's position is overwritten.
        animationParent.position = Vector3.Lerp(startPoint.position, endPoint.position, moveXoffset);
        // The idle part of the rotation also counts toward the remaining distance.
        distanceInAngles -= localY;

        Animate(localY, distanceInAngles);
    }

    private void InstatiateUpgrade(GameObject upgrade)
    {
        item = Instantiate(upgrade);
        // Local position and rotation are zeroed after parenting, so the prefab sits exactly on
        // spawnPoint.
        item.transform.parent = spawnPoint;
        item.transform.localPosition = Vector3.zero;
        item.transform.localRotation = Quaternion.identity;
    }

    private IEnumerator Whitewash()
    {
        var time = 0f;


        while (time < 1f)
        {
            // Time is normalised to 0..1 over whitewashTime seconds; for example, 0.5 s at 60 fps
            // takes about 30 frames.
            time += (UnityEngine.Time.deltaTime/whitewashTime);
            Shader.SetGlobalFloat("_WhitewashFactor", whitewashFactor.Evaluate(time));
            // buyed turns on once the curve reaches 0.9, so Update switches off the gray globals
            // while the whitewash is still running.
            if (whitewashFactor.Evaluate(time) >= 0.9f)
            {
                buyed = true;
            }
            yield return null;
        }
    }

    public void SetWhite()
    {
        // Cleared before starting, so EvaluateSpeedUp does not call SetWhite again on later frames
        // of the same spin.
        canWhitewash = false;
        // Started by name, so the string must match the coroutine method.
        StartCoroutine("Whitewash");
        canWhitewash = false;
    }

    private void EvaluateSpeedUp(float speed)
    {
        // startAngle adds up the degrees turned since the spin began; with angleOffset 90 and 45
        // degrees turned, overalTime is 0.5. Past angleOffset it clamps to 1 and starts the
        // whitewash once.
        startAngle += speed;
        var overalTime = startAngle/angleOffset;
        if (overalTime > 1)
        {
            overalTime = 1f;
            if (canWhitewash)
                SetWhite();
        }
        speedMultiplier = speedUp.Evaluate(overalTime);
    }

    private void EvaluateSpeedDown()
    {
        // Uses the part's actual yaw, so the slow-down curve advances as it turns past 0 toward
        // angleSlowOffset; with angleSlowOffset 60 and a yaw of 30, the curve is read at 0.5.
        var overalTime = animationParent.localEulerAngles.y;
        overalTime /= angleSlowOffset;
        if (overalTime > 1)
        {
            overalTime = 1;
        }

        speedMultiplier = speedDown.Evaluate(overalTime);
    }

    private IEnumerator EvaluateMove()
    {
        // Cleared first, so Animate does not start this coroutine again on the next frame.
        moveAnim = false;
        var time = 0f;
        while (time < 1)
        {
            time += UnityEngine.Time.deltaTime/moveTime;
            moveXoffset = move.Evaluate(time);
            yield return null;
        }
        // Ending here stops the speed curves and clears the input block set by
        // StartAnimateUpgrade.
        animStarted = false;
        MenuControl.InputSuppressed = false;
    }

    private void Animate(float speed, float distance)
    {
        // Becomes true once fewer than changeAngle degrees remain; WaitForAnimation resets it to
        // false.
        if (animStarted && distance < changeAngle)
            canChange = true;

        if (animStarted)
            if (distance > 0)
                EvaluateSpeedUp(speed);
            else
                EvaluateSpeedDown();

        // The slide and sound start on the first frame where the yaw has reached moveStartAngle
        // and less than a full turn remains.
        if (moveAnim)
        if (animationParent.localEulerAngles.y >= moveStartAngle)
        {
            if (distance < 360f)
            {
                MenuAudio.instance.buyUpgradeSource.Play();
                StartCoroutine("EvaluateMove");
            }
        }
    }

    private IEnumerator WaitForAnimation()
    {
        // Input stays blocked through this delay and for as long as the popup is open.
        yield return new WaitForSeconds(0.25f);

        while (levelPopup.activeSelf)
        {
            yield return null;
        }

        // If a spin is already running, the request is ignored, and input stays blocked until that
        // spin's EvaluateMove ends.
        if (!animStarted)
        {

            canChange = false;
            animStarted = true;
            moveAnim = true;
            canWhitewash = true;

            var parentAngle = animationParent.transform.localEulerAngles.y;
            startAngle = 0;

            // Keeps at least angleOffset degrees for the speed-up curve. With angleOffset 90 and
            // yaw 300, 60 degrees would be too few, so it turns 720 − 300 = 420 at double speed;
            // with yaw 100 it turns 260 at single speed.
            if (parentAngle > 360 - angleOffset)
            {
                distanceInAngles = 720 - parentAngle;
                rotateMultiplier = 2;
            }
            else
            {
                distanceInAngles = 360 - parentAngle;
                rotateMultiplier = 1;
            }
        }
    }

    public void StartAnimateUpgrade()
    {
        // Blocked at once; only EvaluateMove clears it.
        MenuControl.InputSuppressed = true;
        StartCoroutine("WaitForAnimation");
    }

    /// <summary>
    /// Each Set…Anim places startPoint, endPoint and pivot for one part type and resets
    /// animationParent, so the spin restarts from that pose.
    /// </summary>
    private void SetEngineAnim()
    {
        startPoint.localPosition = new Vector3(0.452f, -1.001f, 2.414f);
        pivot.localPosition = new Vector3(2.994843f, 0, 1.894043f);
        pivot.localEulerAngles = new Vector3(0, 98.5f, 0);
        endPoint.localPosition = new Vector3(0.518f, -0.797f, 1.247f);

        animationParent.localPosition = new Vector3(0, 0, 0);
        animationParent.localEulerAngles = new Vector3(0, 00, 0);
    }

    private void SetTurboAnim()
    {
        startPoint.localPosition = new Vector3(0.371f, -0.737f, 1.7f);
        pivot.localPosition = new Vector3(0.387f, -0.878f, 2.761f);
        pivot.localEulerAngles = new Vector3(0, 134.9f, 0);
        endPoint.localPosition = new Vector3(0.43f, -0.66f, 1.261f);

        animationParent.localPosition = new Vector3(0, 0, 0);
        animationParent.localEulerAngles = new Vector3(0, 0, 0);
    }

    private void SetIntakeAnim()
    {
        startPoint.localPosition = new Vector3(0.391f, -0.677f, 1.52f);
        pivot.localPosition = new Vector3(2.994843f, 0, 1.894043f);
        pivot.localEulerAngles = new Vector3(0, 98.5f, 0);
        endPoint.localPosition = new Vector3(0.39f, -0.6f, 1.25f);

        animationParent.localPosition = new Vector3(1.096918f, -0.804016f, 2.267987f*-1);
        animationParent.localEulerAngles = new Vector3(0.2110434f, 0, 0.5715792f);
    }

    private void SetNitroAnim()
    {
        startPoint.localPosition = new Vector3(0.426f, -1.3f, 1.55f);
        pivot.localPosition = new Vector3(2.994843f, 0, 1.894043f);
        pivot.localEulerAngles = new Vector3(313, 138, 0);
        endPoint.localPosition = new Vector3(0.478f, -1.3f, 0.977f);

        animationParent.localPosition = new Vector3(1.991961f, -0.937988f, 1.748031f*-1);
        animationParent.localEulerAngles = new Vector3(25.15f, 0, 0);


    }

    private void SetBodyAnim()
    {
        startPoint.localPosition = new Vector3(0.28f, -0.904f, 2.86f);
        pivot.localPosition = new Vector3(2.994843f, 0, 1.894043f);
        pivot.localEulerAngles = new Vector3(0, 98.5f, 352f);
        endPoint.localPosition = new Vector3(0.42f, -0.74f, 1.83f);

        animationParent.localPosition = new Vector3(1.096918f, -0.804016f, 2.267987f*-1);
        animationParent.localEulerAngles = new Vector3(0.2110434f, 0, 0.5715792f);
    }

    private void SetTiresAnim()
    {
        startPoint.localPosition = new Vector3(0.421f, -0.8f, 1.87f);
        pivot.localPosition = new Vector3(2.994843f, 0, 1.894043f);
        pivot.localEulerAngles = new Vector3(0, 98.5f, 0);
        endPoint.localPosition = new Vector3(0.518f, -0.634f, 1.28f);

        animationParent.localPosition = new Vector3(0, 0, 0);
        animationParent.localEulerAngles = new Vector3(0, 00, 0);
    }

    private void SetGearboxAnim()
    {
        startPoint.localPosition = new Vector3(0.424f, -0.672f, 1.257f);
        pivot.localPosition = new Vector3(0, 0, 0);
        pivot.localEulerAngles = new Vector3(0, 116f, 0);
        endPoint.localPosition = new Vector3(0.414f, -0.542f, 0.988f);

        animationParent.localPosition = new Vector3(0.0176797f, -0.521972f, 2.2660792f*-1);
        animationParent.localEulerAngles = new Vector3(0f, 0f, 0f);
        // Rotates the spawned item, so this must run after InstatiateUpgrade.
        item.transform.localEulerAngles = new Vector3(338, 152f, 176f);
    }

    private IEnumerator DisableCamera()
    {
        // Off for one frame, then back on when the coroutine resumes.
        cam.SetActive(false);
        yield return null;
        cam.SetActive(true);
    }

    /// <summary>
    /// Maps the index to a name suffix; for example, Engine with index 2 loads
    /// "UpgradeParts/Engine_Octane". Any index outside 0..5 uses "None".
    /// </summary>
    private GameObject LoadUpgrade(string name, int num)
    {
        string postfix;
        switch (num)
        {
            case 0:
                postfix = "Default";
                break;
            case 1:
                postfix = "Jetstar";
                break;
            case 2:
                postfix = "Octane";
                break;
            case 3:
                postfix = "Platinum";
                break;
            case 4:
                postfix = "Proton_9";
                break;
            case 5:
                postfix = "Skidoo";
                break;
            default:
                postfix = "None";
                break;
        }

        var upgrade = Resources.Load<GameObject>(string.Format("{0}_{1}", name, postfix));
        return upgrade;
    }

    /// <summary>
    /// Same lookup as LoadUpgrade, but with the body material suffixes.
    /// </summary>
    private GameObject LoadBodyUpgrade(string name, int num)
    {
        string postfix;
        switch (num)
        {
            case 0:
                postfix = "Aluminium";
                break;
            case 1:
                postfix = "Carbon";
                break;
            case 2:
                postfix = "Compsite";
                break;
            case 3:
                postfix = "Fiber_Glass";
                break;
            case 4:
                postfix = "Plastic";
                break;
            case 5:
                postfix = "Wood";
                break;
            default:
                postfix = "None";
                break;
        }

        var upgrade = Resources.Load<GameObject>(string.Format("{0}_{1}", name, postfix));
        return upgrade;
    }

    public void ShowUpgrade(UpgradeType type, int num)
    {
        StartCoroutine("DisableCamera");

        // Any earlier part is removed before the new one is spawned.
        HideUpgrade();
        var upgradeDir = "UpgradeParts/";

        var engine = upgradeDir + "Engine";
        // Some folder names differ from the enum names: Turbo loads Clutch, Intake loads
        // Fuel_Filter, and Tires loads Propeller.
        var turbo = upgradeDir + "Clutch";
        var intake = upgradeDir + "Fuel_Filter";
        var nitro = upgradeDir + "Nitro";
        var body = upgradeDir + "Body";
        var tires = upgradeDir + "Propeller";
        var gearbox = upgradeDir + "Gearbox";

        switch (type)
        {
            case UpgradeType.Engine:
                InstatiateUpgrade(LoadUpgrade(engine, num));
                SetEngineAnim();
                break;
            case UpgradeType.Turbo:
                InstatiateUpgrade(LoadUpgrade(turbo, num));
                SetTurboAnim();
                break;
            case UpgradeType.Intake:
                InstatiateUpgrade(LoadUpgrade(intake, num));
                SetIntakeAnim();
                break;
            case UpgradeType.Nitro:
                InstatiateUpgrade(LoadUpgrade(nitro, num));
                // Nitro is raised 0.21 on local Y after spawning; SetNitroAnim does not move the
                // item.
                item.transform.localPosition += new Vector3(0, 0.21f, 0);
                SetNitroAnim();
                break;
            case UpgradeType.Body:
                InstatiateUpgrade(LoadBodyUpgrade(body, num));
                SetBodyAnim();
                break;
            case UpgradeType.Tires:
                InstatiateUpgrade(LoadUpgrade(tires, num));
                SetTiresAnim();
                break;
            case UpgradeType.Gearbox:
                InstatiateUpgrade(LoadUpgrade(gearbox, num));
                SetGearboxAnim();
                break;
            default:
                // By this point HideUpgrade has already removed the previous part.
                throw new ArgumentOutOfRangeException();
        }
    }

    public void HideUpgrade()
    {
        // Destroy takes effect at the end of the frame; unloading then releases assets that
        // nothing references anymore.
        if (item != null)
            Destroy(item);
        Resources.UnloadUnusedAssets();
    }
}
