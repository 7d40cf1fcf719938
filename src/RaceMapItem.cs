/*
 * Map marker for a race group. Create spawns one of three prefabs according to the race type.
 * Setup places the marker at the group's map position, labels it and sets whether it can be
 * clicked, then disables the component so it stays still until ToggleAnim enables Update to bob it
 * around initialPosition. An optional emblem lives under a separate parent and camera, so
 * AttachEmblemParent must come before SetupMasterEmblem, because the emblem's offset and bob are
 * divided by that camera's field of view. Graying out fades the sprites and text to half alpha.
 */
using System;
using UnityEngine;
using DG.Tweening;
using Random = UnityEngine.Random;

public class RaceMapItem : MapItem
{
	const string PrefabPath = "Prefabs/MapItems/RaceMapItem";
	const string PrefabPathSponsor = "Prefabs/MapItems/RaceMapItemSponsor";
	const string PrefabPathExtreme = "Prefabs/MapItems/RaceMapItemExtreme";

	public SpriteRenderer pic;
	public SpriteRenderer back;
	public SpriteRenderer pointer;
	public SpritableTextMeshPro text;

	public Vector3 initialPosition;
	protected float startTime;

    public bool manualGrayOut;

    public Transform emblemParent;
    public Camera cam;
    public GameObject emblem;

	public static RaceMapItem Create()
	{
		return CreationHelper.Spawn<RaceMapItem>(PrefabPath, Vector3.zero);
	}
    public static RaceMapItem Create(Type type)
    {
        RaceMapItem inst;

        // RaceLimited spawns the sponsor prefab and RaceModified the extreme prefab; every other
        // type gets the plain prefab. The type is then stored on the instance.
        if (type == Type.RaceLimited)
            inst = CreationHelper.Spawn<RaceMapItem>(PrefabPathSponsor, Vector3.zero);
        else
            if (type == Type.RaceModified)
                inst = CreationHelper.Spawn<RaceMapItem>(PrefabPathExtreme, Vector3.zero);
            else
                inst = CreationHelper.Spawn<RaceMapItem>(PrefabPath, Vector3.zero);
        inst.type = type;
        return inst;
    }
    public void AttachEmblemParent(Transform parent, Camera camera)
    {
        emblemParent = parent;
        cam = camera;
        // Keeps the camera's object alive across scene loads.
        DontDestroyOnLoad(cam);
    }
    public void SetupMasterEmblem(int tier)
    {
        emblem = BossEmblem.Instance.SpawnMasterEmblem();
        emblem.transform.parent = emblemParent;
        // Emblems step left by tier. Tier 1 sits at x 0; tier 3 with a field of view of 60 gives x
        // = -14 * 2 / 60 ≈ -0.47.
        emblem.transform.localPosition = new Vector3(-14f, 0, 0) * (tier - 1) / cam.fieldOfView;
        emblem.transform.localRotation = Quaternion.identity;
        emblem.transform.localScale = new Vector3(1.25f, 1.25f, 1);

        emblem.GetComponent<EmblemAnimScript>().cam = cam.gameObject;
        emblem.GetComponent<EmblemAnimScript>().SpawnMaster();
        
        // Y is forced back to zero after SpawnMaster runs, while the current x and z are kept.
        Vector3 pos = emblem.transform.localPosition;
        emblem.transform.localPosition = new Vector3(pos.x, 0, pos.z);
        // The emblem is registered under index tier - 1, the same zero-based tier used for its
        // offset.
        BossEmblem.Instance.SetMasterEmblem(emblem, tier - 1);
    }

	public virtual void Setup<T>(RaceGroup<T> raceGroup) where T : RaceData, new() 
	{

        string name = raceGroup.MapNameId;
        // When the lookup for the map name id returns null or empty, the current race's own name
        // id is shown instead.
        string nameId = String.IsNullOrEmpty(StringManager.Get(raceGroup.MapNameId)) ? raceGroup.GetCurrentRace().NameId : name;
        this.nameDisplay.RefreshWithId(nameId);

		initialPosition = raceGroup.mapPosition;
		this.transform.SetLocalPositionXY(initialPosition);

        // Daily groups set manualGrayOut; it is only stored here.
        if (raceGroup.Variant == RaceVariant.Daily)
            manualGrayOut = true;
        SetClickable(raceGroup.CanRace());
		// With the component disabled Update does not run, so the item does not bob until
		// ToggleAnim(true).
		this.enabled = false;
	}

    public override void SetClickable(bool clickable)
    {
        base.SetClickable(clickable);
    }

    public override void SetGrayedOut(bool grayedOut)
    {
        base.SetGrayedOut(grayedOut);
        // Only alpha drops to 0.5 and each renderer keeps its RGB. Passing false leaves the colors
        // as they are.
        if (grayedOut)
        {
            if (pic != null)
                pic.color = new Color(pic.color.r, pic.color.g, pic.color.b, 0.5f);
            if (back != null)
                back.color = new Color(back.color.r, back.color.g, back.color.b, 0.5f);
            if (pointer != null)
                pointer.color = new Color(pointer.color.r, pointer.color.g, pointer.color.b, 0.5f);
            if (text != null)
                text.tmPro.color = new Color(text.tmPro.color.r, text.tmPro.color.g, text.tmPro.color.b, 0.5f);
        }

        if (emblem != null)
            emblem.GetComponent<EmblemAnimScript>().gray = true;
    }

    public void ToggleAnim(bool active)
    {
        if (active)
        {
            // startTime resets only on the change from disabled to enabled, so calling
            // ToggleAnim(true) again does not restart the bob phase.
            if (!enabled)
                startTime = Time.time;
            enabled = true;
        }
        else
        {
            enabled = false;
            // Turning the bob off snaps the item back to initialPosition, removing any leftover
            // offset.
            this.transform.SetLocalPositionXY(initialPosition);
        }
    }
    
    
    void Update()
    {
        // The bob has an amplitude of 10 units and a speed of 3 rad/s, so one cycle takes about
        // 2.09 s. At 0.5 s elapsed the offset is sin(1.5) * 10 ≈ 9.97.
        this.transform.SetLocalPositionY(Mathf.Sin((Time.time - startTime) * 3.0f) * 10.0f + initialPosition.y);
        if (emblem != null)
        {
            // The emblem uses the same phase with amplitude 1 / (6 * fov), about 0.0028 at fov 60.
            // It is set as an absolute local Y, not around a base.
            emblem.transform.SetLocalPositionY(Mathf.Sin((Time.time - startTime) * 3.0f) / (6.0f * cam.fieldOfView));
        }

    }
}
