/*
 * A car model variant that animates environment-reflection shader values while racing and swaps to
 * menu materials outside races. SetForRace prepares flares, nitro effects and the materials that
 * Update writes to, then sets isRace. SetForMenu loads per-material menu variants and clears
 * isRace. Update does its work only while isRace is true.
 */
using UnityEngine;
using System.Collections.Generic;

public class VesselModel : CarModel
{
	public Car parent;
	public MeshRenderer glassMaterial;

	Material envMaterialGlass;

	public override void Setup()
	{
		SetupAnims();
	}

	public override void Setup(CarColorPreset colorPreset, string decalId, bool withAnims)
	{
		SetColor(colorPreset);
		SetDecal(decalId);
		if (withAnims) SetupAnims();
	}

	void Update()
	{
		if (isRace)
		{
			// envTimer runs backwards at envSpeed per second. It drives a rotation about X of 5
			// degrees per unit, and the shader scroll values are -envTimer divided by 10.
			envTimer += Time.deltaTime * -envSpeed;
			Quaternion rot = Quaternion.Euler(envTimer * 5f, 180f, 0f);
			Matrix4x4 trs = new Matrix4x4();
			trs.SetTRS(Vector3.zero, rot, new Vector3(1.0f, 1.0f, 1.0f));

			float causSpeed = envSpeed / 25f;

			// envMaterialGlass has its own check, since the glass renderer may be unassigned
			// while envMaterial is set.
			if (envMaterial)
			{
				envMaterial.SetMatrix("_Rotation", trs);
				envMaterial.SetFloat("_EnvTimer", -envTimer / 10f);
				envMaterial.SetFloat("_EnvSidePow", causSpeed);

				if (envMaterialGlass) envMaterialGlass.SetFloat("_EnvTimer", -envTimer / 10f);

				// The written _causSpeed is capped at 20. For example, envSpeed 250 gives
				// causSpeed 10, which is written as is, while envSpeed 1000 gives 40, which is
				// written as 20.
				if (causSpeed < 20)
				{
					envMaterial.SetFloat("_causSpeed", causSpeed);
				}
				if (causSpeed > 20)
				{
					envMaterial.SetFloat("_causSpeed", 20f);
				}
			}
			if (envCarWindowMaterial)
			{
				envCarWindowMaterial.SetMatrix("_Rotation", trs);
				envCarWindowMaterial.SetFloat("_EnvTimer", -envTimer / 10f);
				envCarWindowMaterial.SetFloat("_EnvSidePow", causSpeed);
			}

			for (int i = 0; i < colorableRenderers.Length; ++i)
			{
				if (colorableRenderers[i])
				{
					for (int j = 0; j < colorableRenderers[i].materials.Length; j++)
					{
						colorableRenderers[i].materials[j].SetFloat("_EnvTimer", -envTimer / 10f);
					}
				}
			}
		}
	}

	public override void SetForRace(int tier)
	{
		EnableDriver();

		// On weak hardware every flare renderer is disabled and child objects named "flare" are
		// deactivated. Otherwise only flareL and flareR stay enabled.
		bool wantDisableFlare = !Device.IsHardwareDecent();
		// Disable flares slots
		foreach(Renderer flare in flares)
		{
			if (wantDisableFlare || (flare != flareR && flare != flareL ))
				flare.enabled = false;
		}
		if (wantDisableFlare)
		{
			foreach(Transform tr in transform)
			{
				if (tr.name == "flare")
					tr.gameObject.SetActive(false);
			}
		}

		// Create Nitro slots
		nitroEffects = new List<ParticleSystem>(nitroEffectSlots.Length);
		// Spawns one nitro particle system per slot, at the slot's origin with no local rotation.
		for (int i=0; i<nitroEffectSlots.Length; ++i)
		{
			Transform tr = nitroEffectSlots[i].transform;
            ParticleSystem nitroObj = CreationHelper.SpawnLocal<ParticleSystem>(NitroPrefabPath, tr, Vector3.zero);
			nitroObj.transform.localRotation = Quaternion.identity;
			nitroEffects.Add(nitroObj);
        }

		isRace = true;
		// Renderer.material returns this renderer's own material instance, so the shader writes in
		// Update affect only this car.
		if (colorableRenderers.Length > 0) envMaterial = colorableRenderers[0].material;
		if (glassMaterial) envMaterialGlass = glassMaterial.material;
	}

	void ChangeMaterials()
	{
		// Only direct children are scanned; renderers deeper in the hierarchy keep their
		// materials.
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform child = transform.GetChild(i);
			MeshRenderer renderer = child.GetComponent<MeshRenderer>();
			if (renderer)
			{
				Material[] materials = new Material[renderer.materials.Length];
				for (int j = 0; j < renderer.materials.Length; j++)
				{
					// Material names carry a suffix after a space, as in "Paint (Instance)". The
					// first word selects the Resources path, here "Materials/Paint_menu", which is
					// copied if found; otherwise the current material stays.
					string[] name = renderer.materials[j].name.Split(' ');
					Material parsedMaterial = Resources.Load<Material>(string.Format("Materials/{0}{1}", name[0], "_menu"));
					if (parsedMaterial)
					{
						materials[j] = new Material(parsedMaterial);
					}
					else
					{
						materials[j] = renderer.materials[j];
					}
				}
				renderer.materials = materials;
			}
		}
	}

	public override void SetForMenu()
	{
		ChangeMaterials();
		if (driver) driver.gameObject.SetActive(false);
		if (noNormal){}
		isRace = false;
	}

	public override void SetPlate(int tier)
	{
	}

	public override void RotateWheels(float rotationSpeed, bool wheelspin)
	{
		// Front wheels turn about their local Y axis, and the back wheel group turns about local
		// X.
		if (frontWheelL) frontWheelL.Rotate(0,rotationSpeed,0);
		if (frontWheelR) frontWheelR.Rotate(0,rotationSpeed,0);
		if (backWheels) backWheels.Rotate(rotationSpeed,0,0);
	}
}
