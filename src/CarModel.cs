/*
 * Drives the visible side of a car prefab: paint, decals, plate, flares, wheel spin, nitro flames
 * and body tilt, plus a small gear record of RPM and speed bands. A model is spawned by id from
 * the Prefabs/ path, set up with Setup, then switched into race or menu mode. SetForRace must run
 * before race-only behaviour because it picks envMaterial, spawns nitro flames and sets isRace,
 * which Update and SetExtraPartGroup read. Once envMaterial is set, paint, decal colour and flash
 * edits touch only that material instead of every body element. Rev, shift, start and nitro motion
 * is forwarded to a CarModelAnimation child, which writes tilt and height back through TiltBody
 * and MoveBodyTo.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// RPM thresholds and speed band for one gear, serializable so it can be edited in the inspector.
/// ScalePerfect treats perfectRPM to perfectMaxRPM as the perfect shift window and keeps goodRPM
/// one below its start.
/// </summary>
[System.Serializable]
public class CarGear
{
    public int minRPM;
    public int earlyRPM;
    public int goodRPM;
    public int perfectRPM;
    public int perfectMaxRPM;
    public int maxRPM;

    public float minSpeed;
    public float maxSpeed;

    /// <summary>
    /// Leaves every field at zero; SetData or serialized data fills them later.
    /// </summary>
    public CarGear()
    {

    }

    public CarGear(int minRPM, int earlyRPM, int goodRPM, int perfectRPM, int perfectMaxRPM, int maxRPM, float minSpeed, float maxSpeed)
    {
        this.minRPM = minRPM;
        this.earlyRPM = earlyRPM;
        this.goodRPM = goodRPM;
        this.perfectRPM = perfectRPM;
        this.perfectMaxRPM = perfectMaxRPM;
        this.maxRPM = maxRPM;

        this.minSpeed = minSpeed;
        this.maxSpeed = maxSpeed;
    }

    /// <summary>
    /// Takes ints, which widen to the float speed fields.
    /// </summary>
    public void SetSpeeds(int minSpeed, int maxSpeed)
    {
        this.minSpeed = minSpeed;
        this.maxSpeed = maxSpeed;
    }

    /// <summary>
    /// Copies one gear from an engine profile. If the profile's min and max RPM are fractional, the
    /// int cast drops the fraction (6499.9 becomes 6499). The profile's OverRPM becomes
    /// perfectMaxRPM.
    /// </summary>
    public void SetData(EngineProfile.GearData data)
    {
        this.minRPM = (int)data.minRPM;
        this.maxRPM = (int)data.maxRPM;

        this.minSpeed = data.minSpeed;
        this.maxSpeed = data.maxSpeed;

        this.earlyRPM = data.EarlyRPM;
        this.goodRPM = data.GoodRPM;
        this.perfectRPM = data.PerfectRPM;
        this.perfectMaxRPM = data.OverRPM;
    }

    /// <summary>
    /// Narrows or widens the perfect window around its midpoint by scale, then moves goodRPM to end
    /// just below it. Example: perfectRPM 6000, perfectMaxRPM 6400 and scale 0.5 give center 6200,
    /// perfectRPM 6100, perfectMaxRPM 6300 and goodRPM 6099. center uses integer division, so an
    /// odd sum rounds down.
    /// </summary>
    public void ScalePerfect(float scale)
    {
        int center = (perfectMaxRPM + perfectRPM)/2;
        perfectRPM =  center - Mathf.RoundToInt((center - perfectRPM) *  scale);
        perfectMaxRPM = center + Mathf.RoundToInt((perfectMaxRPM - center) * scale);

        goodRPM = perfectRPM - 1;
    }

}

public class CarModel : MonoBehaviour
{
    /// <summary>
    /// Folder prefix; Spawn appends the car id to it.
    /// </summary>
    private const string prefabPath = "Prefabs/";
    /// <summary>
    /// Prefab name of the flame spawned at each nitro slot.
    /// </summary>
    protected const string NitroPrefabPath = "NitroFlame";

    /// <summary>
    /// Renderers whose names contain Body_, filled by Reset; GetLength measures the first one's
    /// mesh.
    /// </summary>
    public Renderer[] colorableRenderers; 
    public Transform frontWheelR;
    public Transform frontWheelL;
    public Transform backWheels;
    public Transform bodyGroup;
    public GameObject interior;
    public GameObject glass;

    /// <summary>
    /// Degrees applied to each wheel per RotateWheels call; it also drives the rim blur alpha.
    /// </summary>
    public float wheelRotation;
    /// <summary>
    /// Tilt used by the parameterless TiltBody.
    /// </summary>
    public Vector3 bodyTilt;

    public Renderer blurRimR;
    public Renderer blurRimB;
    /// <summary>
    /// Single material shared by both blur rims, set in Awake only when both rim renderers exist.
    /// </summary>
    private Material blurMaterial;

    public Transform frontWheelGroupR;
    public Transform frontWheelGroupL;

    public CarModelAnimation animData;

    /// <summary>
    /// Chosen in SetForRace from the first body element. While it is set, SetColor, SetDecalColor
    /// and Flash edit only this material.
    /// </summary>
    protected Material envMaterial;
    public GameObject[] bodyElements;
    /// <summary>
    /// Reflection scroll speed, set by SetEnvSpeed and read every race frame by Update.
    /// </summary>
    protected float envSpeed;
    /// <summary>
    /// Accumulated reflection angle; it falls while envSpeed is positive.
    /// </summary>
    protected float envTimer;
    protected Material envCarWindowMaterial;
    /// <summary>
    /// Multiplier on the side reflection strength computed in Update.
    /// </summary>
    protected float baseEnvPower = 1;
    /// <summary>
    /// Set by SetForRace and cleared by SetForMenu; gates Update and the nitro flame respawn in
    /// SetExtraPartGroup.
    /// </summary>
    protected bool isRace;

    /// <summary>
    /// Overrides the measured length when positive; -1 makes GetLength measure the mesh.
    /// </summary>
    public float length = -1;

    public Renderer[] flares;
    public Transform driver;
    public Renderer licenseRenderer;

    public Renderer flareR;
    /// <summary>
    /// Local Y rotation given to the right flare in race mode; flareGameRotationL is the left
    /// counterpart.
    /// </summary>
    public float flareGameRotationR;
    public Renderer flareL;
    public float flareGameRotationL;

    /// <summary>
    /// Anchors where SetForRace spawns nitro flames; nitroEffects holds the flames it spawned.
    /// </summary>
    public GameObject[] nitroEffectSlots;
    protected List<ParticleSystem> nitroEffects;

    /// <summary>
    /// Currently attached extra part group, replaced by SetExtraPartGroup.
    /// </summary>
    public Transform currentPartGroup;
    /// <summary>
    /// When true, SetForMenu switches body shaders to the no-bump garage paint shader.
    /// </summary>
    public bool noNormal;

    /// <summary>
    /// When true, SetDecal updates only the decal mask and never replaces the decal texture.
    /// </summary>
    public bool unchangeableDecal;

    /// <summary>
    /// Hides the right blur rim at start. When a second rim exists, both get the same material
    /// instance, so one SetAlpha call in RotateWheels fades both.
    /// </summary>
    void Awake()
    {
        if(blurRimR)
        {
            blurRimR.material.SetAlpha(0f);

            if (blurRimB)
            {
                blurMaterial = blurRimR.material;
                blurRimB.material = blurMaterial;
            }
        }
    }

    void Start()
    {

    }

    /// <summary>
    /// Spawns the prefab found at Prefabs/ followed by the id, placed at the origin.
    /// </summary>
    public static CarModel Spawn(string id)
    {
        CarData data = CarManager.Instance.GetCar(id);
        return CreationHelper.Spawn<CarModel>(prefabPath + id, Vector3.zero);
    }

    /// <summary>
    /// Creates the animation helper and renames the flare materials, without touching paint or
    /// decal.
    /// </summary>
    public virtual void Setup()
    {
        SetupAnims();
        DisconnectFlares();
    }

    /// <summary>
    /// Applies colour and decal, then renames the flares. The animation helper is created only when
    /// withAnims is true; the Animate* methods skip their work while animData is null.
    /// </summary>
    public virtual void Setup(CarColorPreset colorPreset, string decalId, bool withAnims = false)
    {
        SetColor(colorPreset);
        SetDecal(decalId);

        if (withAnims)
            SetupAnims();

        DisconnectFlares();
    }

    /// <summary>
    /// Body colour goes to the main colour and to _Color0, shader colour to _Color1 and spec colour
    /// to _Color2, each only if the shader has that property. With envMaterial set, only it is
    /// painted and the method returns early. Otherwise each body element's renderer.material is
    /// painted, which gives that renderer its own material instance.
    /// </summary>
    public void SetColor(CarColorPreset colorPreset)
    {
        if (envMaterial)
        {
            envMaterial.color = colorPreset.bodyColor;

            if (envMaterial.HasProperty("_Color0"))
            {
                envMaterial.SetColor("_Color0", colorPreset.bodyColor);
            }

            if (envMaterial.HasProperty("_Color1"))
            {
                envMaterial.SetColor("_Color1", colorPreset.shader);
            }

            if (envMaterial.HasProperty("_Color2"))
            {
                envMaterial.SetColor("_Color2", colorPreset.specColor);
            }

            return;
        }

        for (int i = 0; i < bodyElements.Length; i++)
        {
            Renderer renderer = bodyElements[i].GetComponent<Renderer>();

            if (renderer)
            {
                Material material = renderer.material;
                material.color = colorPreset.bodyColor;

                if (material.HasProperty("_Color0"))
                {
                    material.SetColor("_Color0", colorPreset.bodyColor);
                }

                if (material.HasProperty("_Color1"))
                {
                    material.SetColor("_Color1", colorPreset.shader);
                }

                if (material.HasProperty("_Color2"))
                {
                    material.SetColor("_Color2", colorPreset.specColor);
                }
            }
        }

    }

    /// <summary>
    /// Routes like SetColor: envMaterial alone if set, otherwise every body element material, and
    /// only where _DecalColor exists.
    /// </summary>
    public void SetDecalColor(Color decalColor)
    {
        if (envMaterial)
        {
            if (envMaterial.HasProperty("_DecalColor"))
            {
                envMaterial.SetColor("_DecalColor", decalColor);
            }

            return;
        }

        for (int i = 0; i < bodyElements.Length; i++)
        {
            Renderer renderer = bodyElements[i].GetComponent<Renderer>();

            if (renderer)
            {
                Material material = renderer.material;

                if (material.HasProperty("_DecalColor"))
                {
                    material.SetColor("_DecalColor", decalColor);
                }
            }
        }

    }

    /// <summary>
    /// Picks the packed mask texture for a decal id and the channel inside it. Each texture holds
    /// four decals, one per RGBA channel: id 6 loads mask-5-8, and (6 - 1) % 4 = 1 sets the y
    /// channel. The first loop only checks whether any body material has _MaskTex; without one,
    /// nothing is loaded. decalID must parse as an integer, otherwise int.Parse throws.
    /// </summary>
    private void SetDecalMask(string decalID)
    {
        bool hasMaskShader = false;

        for (int i = 0; i < bodyElements.Length; i++)
        {
            Renderer renderer = bodyElements[i].GetComponent<Renderer>();

            if (renderer)
            {
                for (int j = 0; j < renderer.materials.Length; j++)
                {
                    if (renderer.materials[j].HasProperty("_MaskTex"))
                    {
                        hasMaskShader = true;
                        break;
                    }
                }
            }
        }


        if (hasMaskShader)
        {
            int decal = int.Parse(decalID);

            Texture maskTex = null;
            if (decal > 0 && decal < 5)
            {
                maskTex = Resources.Load("Decals/mask-1-4") as Texture;
            }
            else if (decal > 4 && decal < 9)
            {
                maskTex = Resources.Load("Decals/mask-5-8") as Texture;
            }
            else if (decal > 8 && decal < 13)
            {
                maskTex = Resources.Load("Decals/mask-9-12") as Texture;
            }
            else if (decal > 12 && decal < 17)
            {
                maskTex = Resources.Load("Decals/mask-13-16") as Texture;
            }
            else if (decal > 16 && decal < 21)
            {
                maskTex = Resources.Load("Decals/mask-17-20") as Texture;
            }
            else if (decal > 20 && decal < 25)
            {
                maskTex = Resources.Load("Decals/mask-21-24") as Texture;
            }
            else if (decal > 24 && decal < 29)
            {
                maskTex = Resources.Load("Decals/mask-25-28") as Texture;
            }
            else if (decal > 28 && decal < 33)
            {
                maskTex = Resources.Load("Decals/mask-29-32") as Texture;
            }

            Vector4 maskVector = new Vector4(0f, 0f, 0f, 0f);
            maskVector[(decal - 1) % 4] = 1f;

            for (int i = 0; i < bodyElements.Length; i++)
            {
                Renderer renderer = bodyElements[i].GetComponent<Renderer>();

                if (renderer)
                {
                    for (int j = 0; j < renderer.materials.Length; j++)
                    {
                        // For ids above 32 no texture is found, so no material is changed.
                        if (maskTex != null)
                        {
                            renderer.materials[j].SetTexture("_MaskTex", maskTex);
                            renderer.materials[j].SetVector("_MaskVector", maskVector);
                        }
                    }
                }
            }
        }

    }

    /// <summary>
    /// The mask is updated even when unchangeableDecal is set. The decal texture is replaced only
    /// when the decal data names a texture, or for id 1. It is set as _Decal on every material of
    /// every body element renderer.
    /// </summary>
    public void SetDecal(string decalId)
    {
        SetDecalMask(decalId);

        if (!unchangeableDecal)
        {
            DecalData decal = CarManager.Instance.GetDecal(decalId);
            bool validTexture = !string.IsNullOrEmpty(decal.textureName);
            
            if (validTexture || decalId == "1")
            {
                if (envMaterial && envMaterial.HasProperty("_Decal"))
                {
                    for (int i = 0; i < bodyElements.Length; i++)
                    {
                        Renderer renderer = bodyElements[i].GetComponent<Renderer>();

                        if (renderer)
                        {
                            for (int j = 0; j < renderer.materials.Length; j++)
                                renderer.materials[j].SetTexture("_Decal", decal.GetTexture());
                        }
                    }
                }
                else if (bodyElements.Length > 0)
                {
                    for (int i = 0; i < bodyElements.Length; i++)
                    {
                        Renderer renderer = bodyElements[i].GetComponent<Renderer>();

                        if (renderer)
                        {
                            for (int j = 0; j < renderer.materials.Length; j++)
                                renderer.materials[j].SetTexture("_Decal", decal.GetTexture());
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Hides the interior and makes envMaterial the first body renderer's own material instance, so
    /// later paint edits reach only that element. It also turns the flares, shows the driver, trims
    /// flares for the device and spawns nitro flames.
    /// </summary>
    public virtual void SetForRace(int tier)
    {
        if (interior)
            interior.gameObject.SetActive(false);

        if (bodyElements.Length > 0)
        {
            Renderer mainDecalRenderer = bodyElements[0].GetComponent<Renderer>();

            if(mainDecalRenderer)
                envMaterial = mainDecalRenderer.material;
        }

        // flareR and flareL are used without null checks, so both must be assigned before racing.
        flareR.transform.SetLocalEulerY(flareGameRotationR);
        flareL.transform.SetLocalEulerY(flareGameRotationL);

        EnableDriver();

        // On weaker hardware every flare renderer is switched off; otherwise only the extra ones
        // are, leaving flareR and flareL lit.
        bool isDevicePoor = !Device.IsHardwareDecent();

        foreach (Renderer flare in flares)
        {
            if (isDevicePoor || (flare != flareR && flare != flareL))
                flare.enabled = false;
        }

        // Weaker devices also deactivate direct children named flare.
        if (isDevicePoor)
        {
            foreach (Transform t in transform)
            {
                if (t.name == "flare")
                {
                    t.gameObject.SetActive(false);
                }
            }
        }

        // One flame per slot, parented at the slot's local origin with its rotation reset so it
        // points the way the slot does.
        nitroEffects = new List<ParticleSystem>(nitroEffectSlots.Length);
        for (int i = 0; i < nitroEffectSlots.Length; i++)
        {
            Transform slot = nitroEffectSlots[i].transform;
            ParticleSystem flame = CreationHelper.SpawnLocal<ParticleSystem>(NitroPrefabPath, slot, Vector3.zero);
            flame.transform.localRotation = Quaternion.identity;
            nitroEffects.Add(flame);
        }


        // Update's reflection animation and SetExtraPartGroup's flame respawn depend on this flag.
        isRace = true;
    }

    /// <summary>
    /// Turns the front wheel groups 30 degrees for a showroom pose, hides the driver and stops the
    /// race-only reflection updates. Shader.Find looks the shader up by name and returns null if it
    /// is not in the build.
    /// </summary>
    public virtual void SetForMenu()
    {
        frontWheelGroupL.SetLocalEulerY(30);
        frontWheelGroupR.SetLocalEulerY(30);

        if (driver)
            driver.gameObject.SetActive(false);

        if (noNormal)
        {
            Shader shader = Shader.Find("Cars/Car Paint Garage NoBump");

            List<Renderer> renderers = new List<Renderer>();

            for (int i = 0; i < bodyElements.Length; i++)
            {
                Renderer renderer = bodyElements[i].GetComponent<Renderer>();

                if (renderer)
                {
                    renderers.Add(renderer);
                }
            }

            foreach (Renderer r in renderers)
            {
                r.material.shader = shader;
            }
        }

        isRace = false;
    }

    /// <summary>
    /// Replaces the attached part group with the one CarManager returns for this car and id. A null
    /// result leaves the car with no group, because the old one is already destroyed. In race mode,
    /// if the new group has a CarModelPartGroup, nitro flames move to its slots: existing flames
    /// are destroyed when the model has its own slots, then one flame is spawned per group slot.
    /// </summary>
    public void SetExtraPartGroup(string carid, string id)
    {
        if (currentPartGroup)
            Destroy(currentPartGroup.gameObject);

        CarPartGroupData data = CarManager.Instance.GetPartGroup(carid, id);

        if (data != null)
        {
            currentPartGroup = CreationHelper.SpawnLocal<Transform>("PartGroups/" + data.path, bodyGroup, Vector3.zero);
            currentPartGroup.ResetLocal();

            if (isRace)
            {
                if (currentPartGroup)
                {
                    CarModelPartGroup group = currentPartGroup.GetComponent<CarModelPartGroup>();
                    if (group)
                    {
                        if (nitroEffectSlots.Length > 0)
                        {
                            for (int i = 0; i < nitroEffects.Count; i++)
                            {
                                Destroy(nitroEffects[i].gameObject);
                            }

                            nitroEffects.Clear();
                        }

                        for (int i = 0; i < group.nitroEffectSlots.Length; i++)
                        {
                            Transform slot = group.nitroEffectSlots[i].transform;
                            ParticleSystem flame = CreationHelper.SpawnLocal<ParticleSystem>(NitroPrefabPath, slot, Vector3.zero);
                            flame.transform.localRotation = Quaternion.identity;
                            nitroEffects.Add(flame);
                        }
                    }
                }
            }
        }
    }

    public void EnableDriver()
    {
        if(driver)
            driver.gameObject.SetActive(true);
    }

    /// <summary>
    /// Scrolls the plate texture down 0.2 per tier: tier 1 gives offset 0, tier 3 gives -0.4.
    /// </summary>
    public virtual void SetPlate(int tier)
    {
        licenseRenderer.material.mainTextureOffset = new Vector2(0f, -(tier - 1) * 0.2f);
    }

    /// <summary>
    /// Spawns the animation helper as a child and binds it to this model. Init reads bodyGroup, so
    /// bodyGroup must already be assigned.
    /// </summary>
    protected void SetupAnims()
    {
        animData = CreationHelper.SpawnLocal<CarModelAnimation>("Prefabs/ModelAnimData", transform, Vector3.zero);

        if (animData)
            animData.Init(this);
    }

    /// <summary>
    /// Returns the explicit length when it is positive. Otherwise it returns the Z size of the
    /// first colorable renderer's mesh bounds, in unscaled mesh units, or 4 when there are no
    /// colorable renderers.
    /// </summary>
    public float GetLength()
    {
        if (length > 0)
        {
            return length;
        }
        else
        {
            if (colorableRenderers.Length > 0)
            {
                return colorableRenderers[0].GetComponent<MeshFilter>().sharedMesh.bounds.size.z;
            }

            return 4f;
        }
    }

    /// <summary>
    /// Pulses the paint, spec and decal colours to white over 0.2 s and back over the next 0.2 s.
    /// The originals are read before the tweens start, so the delayed return tween targets the
    /// colour from before the flash.
    /// </summary>
    void Flash()
    {
        float inTime = 0.2f;
        float outTime = 0.2f;

        if (envMaterial)
        {
            Material material = envMaterial;
            Color color = material.color;
            material.DOColor(Color.white, inTime);
            material.DOColor(color, outTime).SetDelay(inTime);

            Color specColor = material.GetColor("_SpecColor");
            material.DOColor(Color.white, "_SpecColor", inTime);
            material.DOColor(specColor, "_SpecColor", outTime).SetDelay(inTime);

            Color decalColor = material.GetColor("_DecalColor");
            material.DOColor(Color.white, "_DecalColor", inTime);
            material.DOColor(decalColor, "_DecalColor", outTime).SetDelay(inTime);

            return;
        }

        // Without envMaterial, each body element's material flashes the same way.
        for (int i = 0; i < bodyElements.Length; i++)
        {
            Renderer renderer = bodyElements[i].GetComponent<Renderer>();

            if (renderer)
            {
                Material material = renderer.material;
                Color color = material.color;
                material.DOColor(Color.white, inTime);
                material.DOColor(color, outTime).SetDelay(inTime);

                Color specColor = material.GetColor("_SpecColor");
                material.DOColor(Color.white, "_SpecColor", inTime);
                material.DOColor(specColor, "_SpecColor", outTime).SetDelay(inTime);

                Color decalColor = material.GetColor("_DecalColor");
                material.DOColor(Color.white, "_DecalColor", inTime);
                material.DOColor(decalColor, "_DecalColor", outTime).SetDelay(inTime);
            }
        }
    }

    /// <summary>
    /// In race mode this scrolls the reflection: envTimer falls by envSpeed per second, and the
    /// reflection turns about X by five degrees per unit of envTimer. Side strength pow grows
    /// linearly up to envSpeed 50. With baseEnvPower 1, envSpeed 25 gives 0.5 and anything from 50
    /// up gives 1. The window material, if present, gets the same values.
    /// </summary>
    void Update()
    {
        if (isRace)
        {
            envTimer += Time.deltaTime * -envSpeed;
            Quaternion q = Quaternion.Euler(envTimer * 5f, 180, 0);

            Matrix4x4 m = new Matrix4x4();
            m.SetTRS(Vector3.zero, q, new Vector3(1, 1, 1));

            float pow = Mathf.Clamp01(envSpeed / 50) * baseEnvPower;

            if (envMaterial)
            {
                envMaterial.SetMatrix("_Rotation", m);
                envMaterial.SetFloat("_EnvTimer", -envTimer / 10f);
                envMaterial.SetFloat("_EnvSidePow", pow);
            }

            if (envCarWindowMaterial)
            {
                envCarWindowMaterial.SetMatrix("_Rotation", m);
                envCarWindowMaterial.SetFloat("_EnvTimer", -envTimer / 10f);
                envCarWindowMaterial.SetFloat("_EnvSidePow", pow);
            }
        }
    }

    void TiltBody()
    {
        bodyGroup.localEulerAngles = bodyTilt;
    }

    public void TiltBody(Vector3 tilt)
    {
        bodyGroup.localEulerAngles = tilt;
    }

    public void MoveBodyTo(float y)
    {
        bodyGroup.SetLocalPositionY(y);
    }

    /// <summary>
    /// With wheelspin the requested speed is ignored and the wheels turn 2777 degrees per second
    /// scaled by frame time, about 46 degrees at 60 fps. Otherwise rotationSpeed is the per-call
    /// angle. Rim blur alpha is wheelRotation clamped to 0..70 and divided by 100, so it peaks at
    /// 0.7; 46 degrees gives 0.46.
    /// </summary>
    public virtual void RotateWheels(float rotationSpeed, bool wheelspin)
    {
        wheelRotation = wheelspin ? 2777 * Time.deltaTime : rotationSpeed;
        RotateWheels();

        if (blurMaterial)
            blurMaterial.SetAlpha(Mathf.Clamp(wheelRotation, 0f, 70f) / 100);
    }

    /// <summary>
    /// Turns all three wheel transforms about their local X axis by the same angle.
    /// </summary>
    private void RotateWheels()
    {
        frontWheelL.Rotate(wheelRotation, 0, 0, Space.Self);
        frontWheelR.Rotate(wheelRotation, 0, 0, Space.Self);
        backWheels.Rotate(wheelRotation, 0, 0, Space.Self);
    }

    public void SetEnvSpeed(float envSpeed)
    {
        this.envSpeed = envSpeed;
    }

    /// <summary>
    /// Forwarded to the animation helper; these calls do nothing when animData is null.
    /// </summary>
    public void AnimateForRevUp(float rpmProgress)
    {
        if (animData)
            animData.SetForRevUp(rpmProgress);
    }

    public void AnimateForRevDown(float rpmProgress)
    {
        if (animData)
            animData.SetForRevDown(rpmProgress);
    }

    /// <summary>
    /// The start also turns on body bobbing; EnableBobbing starts that loop only once.
    /// </summary>
    public void AnimateForStart()
    {
        if (animData)
        {
            animData.SetForStart();
            animData.EnableBobbing();
        }
    }

    public void AnimateForGearShift()
    {
        if (animData)
            animData.SetForShift();
    }

    public void NitroEnabled()
    {
    }

    public void NitroDisabled()
    {
    }

    /// <summary>
    /// Nitro kick: tilts the body through the animation helper and flashes the paint.
    /// </summary>
    void AnimateForNitro()
    {
        if (animData)
            animData.SetForNitro();

        Flash();
    }

    public void EnableBodyBobbing()
    {
        if (animData)
            animData.EnableBobbing();
    }

    /// <summary>
    /// Appends DC to each flare material's name. Reading r.material here gives each flare renderer
    /// its own material instance.
    /// </summary>
    public void DisconnectFlares()
    {
        foreach(Renderer r in flares)
        {
            r.material.name = r.material.name + "DC";
        }
    }

    string GetTag()
    {
        return "[CarModel] ";
    }

    string GetTag(string name)
    {
        return "[CarModel/" + name + "] ";
    }

    /// <summary>
    /// Editor Reset hook that wires up a freshly added car. It gathers Body_ renderers, including
    /// inactive ones, and finds the wheels by name, accepting Wheel_Back or Wheel_back. It then
    /// creates or reuses BodyGroup and takes interior and glass from its children.
    /// </summary>
    void Reset()
    {
        colorableRenderers = GetComponentsInChildren<Renderer>(true).Where(r => r.name.Contains("Body_")).ToArray();

        frontWheelL = transform.FindChild("Wheel_L");
        frontWheelR = transform.FindChild("Wheel_R");
        backWheels = transform.FindChild("Wheel_Back");

        if (!backWheels)
            backWheels = transform.FindChild("Wheel_back");


        if (!transform.FindChild("BodyGroup"))
        {
            GameObject bodyGroupObject = new GameObject("BodyGroup");
            bodyGroup = bodyGroupObject.transform;
            bodyGroup.parent = transform;
            bodyGroup.ResetLocal();
        }
        else
        {
            bodyGroup = transform.FindChild("BodyGroup");
        }

        if (bodyGroup)
        {
            foreach (Transform child in bodyGroup.Cast<Transform>().ToArray())
            {
                if (child.name.Contains("Interior"))
                {
                    interior = child.gameObject;
                }
                else if (child.name.Contains("Glass"))
                {
                    glass = child.gameObject;
                }
            }
        }

        // Moves every root child whose name lacks Wheel under BodyGroup, so tilt and bobbing move
        // the body while the wheels stay put. Children are copied to an array first because
        // reparenting changes the list being walked.
        foreach (Transform child in transform.Cast<Transform>().ToArray())
        {
            if (!child.name.Contains("Wheel"))
            {
                child.parent = bodyGroup;
            }
        }
    }
}
