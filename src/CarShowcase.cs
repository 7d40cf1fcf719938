/*
 * Shows one spawned car model on a rotating spawn point for the menus. It switches between dealer
 * and customize placements and camera pivots, and passes color, decal and part-group changes to
 * the current model. ShowCar clears the old model, looks up the car data and spawns the model. It
 * takes shadow, scale and plate from the data's tier, and keeps that tier for the purchase
 * animation. AnimateBuyBoat waits out the level popup, then plays a tier-specific camera rig clip
 * with menu input suppressed, and finally restores the main camera and eases its field of view.
 * Visibility is reference-counted through the two SetActive overloads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class CarShowcase : MonoBehaviour {

	#region members
	public GameObject menu;
    public GameObject upBar;
	public bool isFocused;

	// rotation and camera control
	public float rotationSpeed;
	/// <summary>
	/// Pivot used by SetForCustomize; cameraPivot2 is the one SetForDealer activates.
	/// </summary>
	public Transform cameraPivot;
	public Transform cameraPivot2;
	public Transform currentCameraPivot;
	public float minCameraDistance;
	public float maxCameraDistance;
	public float minCameraXRot = -15.0f;
	public float maxCameraXRot = 15.0f;
	public float minCameraYRot = -15.0f;
	public float maxCameraYRot = 15.0f;
	public bool yRotClamped;
	public float rotationSpeedFactor = 1.0f;
	public float rotationDrag = 0.99f;
	Vector2 lastTouchPosition;

	bool isHeld;


	public Transform spawnPoint;
	public CarModel model;
	string currentCarId;

	public Transform particleAnchor;

	public Transform debugQuad;

    // dealer mode car placement
    [Header("DealerSpawn")]
    public Vector3 dealerSpawnPosition;
    public Vector3 dealerSpawnEulers;

    [Header("CustomizeSpawn")]
    public Vector3 customizeSpawnPosition;
    public Vector3 customizeSpawnEulers;

    int activeCount;

    /// <summary>
    /// Field of view runs from startFOV to endFOV over zoomTime seconds, shaped by FOVlerp, after
    /// the buy animation; the owner-based SetActive also snaps it to endFOV.
    /// </summary>
    public Animation spawnParentObject;
    public AnimationClip[] boatAnimations;
    public GameObject buyBoatRig;
    public Animation buyBoatAnim;
    public GameObject levelPopup;


    public float defaultCarLength = 1.0f;
    public Transform spawner;
    public Transform shadow;
    public Transform[] shadows;

    public Camera cam;
    public float startFOV;
    public float endFOV;
    public float zoomTime;
    public AnimationCurve FOVlerp;
    public Transform buyBoatCamRig;

    /// <summary>
    /// Tier of the last model ShowCar spawned; it selects the buy animation clip name.
    /// </summary>
    int currentTier;
    /// <summary>
    /// Distinct owner names that currently want the showcase visible; only the owner overload of
    /// SetActive uses it.
    /// </summary>
    List<string> owners = new List<string>();
    /// <summary>
    /// True while the buy clip plays, so OnDisable knows it must undo the coroutine's camera and
    /// input changes.
    /// </summary>
    bool buyBoatPlaying;

    #endregion

    #region unityEvents
    void OnEnable()
    {
        menu.SetActive(true);
        upBar.SetActive(true);
    }

    /// <summary>
    /// Unity stops coroutines when the object is deactivated, so a buy animation cut off here would
    /// never restore input, the rig and the main camera itself.
    /// </summary>
    void OnDisable()
    {
        if (buyBoatPlaying)
        {
            buyBoatPlaying = false;
            MenuControl.InputSuppressed = false;
            buyBoatRig.SetActive(false);
            cam.gameObject.SetActive(true);
        }
        ClearModel();
    }

    void HideShadows()
    {
        for (int i = 0; i < shadows.Length; i++)
        {
            shadows[i].gameObject.SetActive(false);
        }
    }
    #endregion

    #region local calls
    /// <summary>
    /// Deactivates the previous pivot before switching, so only one camera pivot is active at a
    /// time.
    /// </summary>
    public void SetForDealer()
    {
        spawnPoint.localPosition = dealerSpawnPosition;
        spawnPoint.localEulerAngles = dealerSpawnEulers;

        if (currentCameraPivot) currentCameraPivot.gameObject.SetActive(false);
        currentCameraPivot = cameraPivot2;
        currentCameraPivot.gameObject.SetActive(true);
    }

    public void SetForCustomize()
    {
        spawnPoint.localPosition = customizeSpawnPosition;
        spawnPoint.localEulerAngles = customizeSpawnEulers;
        if (currentCameraPivot) currentCameraPivot.gameObject.SetActive(false);
        currentCameraPivot = cameraPivot;

        currentCameraPivot.gameObject.SetActive(true);
    }

    /// <summary>
    /// Tier is 1-based: tier 3 enables shadows[2]. A tier of 0 or above shadows.Length throws an
    /// index exception.
    /// </summary>
    private void SetForTier(int tier)
    {
        for (int i = 0; i < shadows.Length; i++)
        {
            shadows[i].gameObject.SetActive(false);
        }

        shadows[tier - 1].gameObject.SetActive(true);
    }

    /// <summary>
    /// Tiers outside 1–5 leave the model's current scale unchanged.
    /// </summary>
    void ScaleModel(int tier)
    {
        switch (tier)
        {
            case 1:
                model.transform.localScale = Vector3.one * 0.8f;
                break;
            case 2:
                model.transform.localScale = Vector3.one * 0.40f;
                break;
            case 3:
                model.transform.localScale = Vector3.one * 0.40f;
                break;
            case 4:
                model.transform.localScale = Vector3.one * 0.90f;
                break;
            case 5:
                model.transform.localScale = Vector3.one * 0.40f;
                break;
        }
    }

	/// <summary>
	/// ClearModel runs first, so when the car data or its modelId is missing the showcase is left
	/// empty. If the spawn fails, currentCarId stays null.
	/// </summary>
	public void ShowCar(string carId, int colorId = 0, string decalId = "1")
    {
        ClearModel();
        
		CarData data = CarManager.Instance.GetCar(carId);
        if (data == null || string.IsNullOrEmpty(data.modelId))
        {
            return;
        }     

        model = CarModel.Spawn(data.modelId);

        if (model)
        {
            SetForTier(data.tier);
            currentTier = data.tier;

            model.Setup(CarManager.Instance.GetColor(colorId), decalId, false);

            // Parenting and resetting the local transform puts the model exactly at the spawn
            // point's pose, so it turns with the spawn point in Update.
            model.transform.parent = spawnPoint;
            model.transform.ResetLocal();

            model.SetForMenu();
            model.SetColor(CarManager.Instance.GetColor(colorId));
            model.SetDecal(decalId);

            model.SetPlate(data.tier);
            
            ScaleModel(data.tier);
            // The buy camera rig takes the model's scale so the clip's framing matches the model's
            // size.
            buyBoatCamRig.localScale = model.transform.localScale;

            currentCarId = carId;
        }
    }

    /// <summary>
    /// Builds the clip name from the tier. Tier 2 gives "CamRigAnimBuy02Motorboat"; a tier outside
    /// 1–5 gets only the numbered prefix.
    /// </summary>
    private string CreateBuyBoatAnimationName()
    {
        string animationName = string.Format("CamRigAnimBuy0{0}", currentTier);

        switch (currentTier)
        {
            case 1:
                animationName += "Hovercraft";
                break;
            case 2:
                animationName += "Motorboat";
                break;
            case 3:
                animationName += "Offshore";
                break;
            case 4:
                animationName += "SuperSonic";
                break;
            case 5:
                animationName += "HydroPlane";
                break;
        }
        return animationName;
    }

    IEnumerator AnimBuyBoat()
    {
        // After a short delay the coroutine waits frame by frame while the level popup is showing,
        // so the purchase animation starts only once it closes.
        yield return new WaitForSeconds(0.25f);

        while (levelPopup.activeSelf)
        {
            yield return null;
        }

        MenuAudio.instance.buyBoatSource.Play();

        buyBoatRig.SetActive(true);
        cam.gameObject.SetActive(false);
        menu.SetActive(false);
        upBar.SetActive(false);

        string clipName = CreateBuyBoatAnimationName();
        buyBoatAnim.Play(clipName);
		
		MenuControl.InputSuppressed = true;
		buyBoatPlaying = true;

        // Waits for the clip's length. buyBoatAnim must contain a clip named exactly as
        // CreateBuyBoatAnimationName returns.
        yield return new WaitForSeconds(buyBoatAnim[clipName].clip.length);
		
		MenuControl.InputSuppressed = false;
		buyBoatPlaying = false;

        buyBoatRig.SetActive(false);
        cam.gameObject.SetActive(true);

        // Sets the spawn point back to a fixed 180-degree yaw, discarding the spin Update added
        // during the clip.
        spawnPoint.localEulerAngles = Vector3.up * 180;

        // time moves from 0 toward 1 over zoomTime seconds. With zoomTime 2 at 60 fps it gains
        // about 0.0083 per frame. The last sample is taken at some time ≤ 1, so the field of view
        // may stop just short of the curve's end value.
        float time = 0f;
        while (time <= 1f)
        {
            float curveValue = FOVlerp.Evaluate(time);
            cam.fieldOfView = Mathf.Lerp(startFOV, endFOV, curveValue);
            time += Time.deltaTime / zoomTime;
            yield return null;
        }


        menu.SetActive(true);
        upBar.SetActive(true);
    }

    public void AnimateBuyBoat()
    {
        StartCoroutine("AnimBuyBoat");
    }

    /// <summary>
    /// ShowCar does not set the decal color, so it is applied afterwards from the player's car.
    /// </summary>
    public void ShowCurrentPlayerCar()
    {
        PlayerCar pc = CarManager.Instance.CurrentPlayerCar;
        if (pc != null)
        {
            ShowCar(pc.carId, pc.currentColorId, pc.GetCurrentDecalId());
            SetCurrentCarDecalColorId(pc.currentDecalColorId);
        }
    }
	
	/// <summary>
	/// Resolves the color through the current car id and an index. SetCurrentCarColorId instead
	/// passes a single color id.
	/// </summary>
	public void SetCurrentCarColorIndex(int colorIndex)
	{
		if (model)
		{
			model.SetColor(CarManager.Instance.GetColor(currentCarId, colorIndex));
		}
	}
	
	public void SetCurrentCarColorId(int colorId)
	{
		if (model)
		{
			model.SetColor(CarManager.Instance.GetColor(colorId));
		}
	}
	
	public void SetCurrentCarColor(CarColorPreset color)
	{
		if (model)
		{
			model.SetColor(color);
		}
	}

	public void SetCurrentCarDecalColorId(int colorId)
	{
		if (model)
		{
			model.SetDecalColor(CarManager.Instance.GetDecalColor(colorId));
		}
	}
	
	public void SetCurrentCarDecalColor(Color color)
	{
		if (model)
		{
			model.SetDecalColor(color);
		}
	}
	
	public void SetCurrentCarDecal(string id)
	{
		if (model)
		{
			model.SetDecal(id);
		}
	}

	/// <summary>
	/// Uses the first decal listed in the current car's data. If the list is empty, nothing
	/// changes.
	/// </summary>
	public void SetCurrentCarDecalToDefault()
	{
		if (model)
		{
			CarDecalData[] decals = CarManager.Instance.GetCar(currentCarId).decals;
			
			if (decals.Length > 0)
			{
				model.SetDecal(decals[0].decalId);
			}
		}
	}

	public void SetCurrentCarPartGroupId(string carId, string id)
	{
		if (model)
		{
			model.SetExtraPartGroup(carId, id);
		}
	}

	#endregion




	#region local calls
	/// <summary>
	/// Shadows are hidden even when no model exists.
	/// </summary>
	public void ClearModel()
	{
        HideShadows();
		
		if (model)
		{
			Destroy (model.gameObject);
			model = null;
			currentCarId = null;
		}
	}

	#endregion

	#region unityEvents
	public void Pressed()
	{
		isHeld = true;
	}

	public void Released()
	{
		isHeld = false;
	}

	/// <summary>
	/// Spins the spawn point about its local up axis at rotationSpeed degrees per second, every
	/// frame.
	/// </summary>
	void Update()
	{
		spawnPoint.Rotate (Vector3.up * rotationSpeed * Time.deltaTime);
	}
	#endregion

	// Focus/Unfocus
	public void Focus()
	{
		isFocused = true;
	}
	
	public void Unfocus()
	{
		isFocused = false;
	}

	/// <summary>
	/// Needs a current pivot set by SetForDealer, SetForCustomize or the inspector.
	/// </summary>
	public Camera GetCurrentCamera()
	{
		return currentCameraPivot.GetComponentInChildren<Camera>();
	}
    
    /// <summary>
    /// Plain counter clamped at zero. Two true calls and one false call leave it at 1, so the
    /// object stays active.
    /// </summary>
    public void SetActive(bool active)
    {
        activeCount += active ? 1 : -1;
        if (activeCount < 0) activeCount = 0;
        
        gameObject.SetActive(activeCount > 0);
    }

    /// <summary>
    /// Visibility follows the number of distinct owners, not the counter. The same owner activating
    /// twice counts once, and removing an owner that is absent has no effect.
    /// </summary>
    public void SetActive(bool active, string owner)
    {
        if (cam) cam.fieldOfView = endFOV;
        
        if (active)
        {
            if (!owners.Contains(owner)) owners.Add(owner);
        }
        else
        {
            owners.Remove(owner);
        }
        
        activeCount += active ? 1 : -1;
        if (activeCount < 0) activeCount = 0;

        gameObject.SetActive(owners.Count > 0);
    }

    /// <summary>
    /// Wraps all three angles into [0, 360) and clamps across the wraparound; the result is also in
    /// that range. With min -15 (345), max 15 and angle 20, the min test passes and the max test
    /// (20 &lt; 15) fails, so 15 is returned. An angle of 350 passes both tests and comes back as
    /// 350.
    /// </summary>
    public static float ClampAngle(float angle, float min, float max)
    {
        angle = Mathf.Repeat(angle, 360);
        min = Mathf.Repeat(min, 360);
        max = Mathf.Repeat(max, 360);
        bool inverse = false;
        var tmin = min;
        var tangle = angle;
        // Angles above 180 are shifted down by 180 and flip the comparison, so a min of 345 still
        // counts as just below 0.
        if (min > 180)
        {
            inverse = !inverse;
            tmin -= 180;
        }
        if (angle > 180)
        {
            inverse = !inverse;
            tangle -= 180;
        }
        var result = !inverse ? tangle > tmin : tangle < tmin;
        if (!result)
            angle = min;

        inverse = false;
        tangle = angle;
        var tmax = max;
        if (angle > 180)
        {
            inverse = !inverse;
            tangle -= 180;
        }
        if (max > 180)
        {
            inverse = !inverse;
            tmax -= 180;
        }

        result = !inverse ? tangle < tmax : tangle > tmax;
        if (!result)
            angle = max;
        return angle;
    }
    private string GetTag()
    {
        return "[CarShowcase] ";
    }
}
