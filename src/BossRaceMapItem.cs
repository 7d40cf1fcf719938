/*
 * A floating boss-race marker on the map: Setup fills the step checkboxes from the group's current
 * boss completion, and SpawnEmblem places a tier emblem under emblemParent. Update then bobs both
 * the item and the emblem on the same sine wave. The item owns its camera and destroys it with
 * itself. Update reads emblem and cam every frame, so SpawnEmblem must run before the first
 * Update.
 */
using UnityEngine;

public class BossRaceMapItem : RaceMapItem
{
    private const string PrefabPath = "Prefabs/MapItems/BossRaceMapItem";

    public CheckboxGroup checkboxes;

    public float yOffset = 0.01f;

    public static BossRaceMapItem Create()
    {
        return CreationHelper.Spawn<BossRaceMapItem>(PrefabPath, default(Vector3));
    }

    public override void SetGrayedOut(bool grayedOut)
    {
        base.SetGrayedOut(grayedOut);
        if (emblem)
        {
            emblem.GetComponent<EmblemAnimScript>().gray = grayedOut;
        }
    }

    public void SpawnEmblem(int tier)
    {
        // Tier 5 sits higher: its emblem's resting and bobbing height use 0.02 in place of 0.01.
        if (tier == 5)
        {
            yOffset = 0.02f;
        }
        emblem = BossEmblem.Instance.SpawnEmblem(tier.ToString(), false);
        emblem.transform.parent = emblemParent;
        // The x offset shrinks with a wider field of view. For example, tier 3 with fieldOfView 60
        // gives -14 * 2 / 60 ≈ -0.467; tier 1 always gives 0.
        emblem.transform.localPosition = new Vector3(-14f, 0f, 0f) * (tier - 1) / cam.fieldOfView;
        emblem.transform.localRotation = Quaternion.identity;
        emblem.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
        emblem.GetComponent<EmblemAnimScript>().cam = cam.gameObject;
        emblem.GetComponent<EmblemAnimScript>().Spawn(tier);
        Vector3 localPosition = emblem.transform.localPosition;
        emblem.transform.localPosition = new Vector3(localPosition.x, yOffset, localPosition.z);
        BossEmblem.Instance.SetEmblem(emblem, tier - 1);
        // Only y is kept, so the item is snapped to x = 0, z = 0 of its parent.
        base.transform.localPosition = new Vector3(0f, base.transform.localPosition.y, 0f);
    }

    public override void Setup<BossRaceData>(RaceGroup<BossRaceData> raceGroup)
    {
        base.Setup(raceGroup);
        // The cast goes through object because RaceGroup<BossRaceData> is generic here; any other
        // group type gives null and fails on the next line.
        BossRaceGroup bossRaceGroup = ((object)raceGroup) as BossRaceGroup;
        BossCompletion currentBossCompletion = bossRaceGroup.GetCurrentBossCompletion();
        checkboxes.Set(currentBossCompletion.totalSteps, currentBossCompletion.currentStep);
    }

    private void OnDestroy()
    {
        if (cam != null)
        {
            Object.Destroy(cam.gameObject);
        }
    }

    private void Update()
    {
        base.transform.SetLocalPositionY(Mathf.Sin((Time.time - startTime) * 3f) * 10f + initialPosition.y);
        // The emblem's bob amplitude is 1 / (6 * fieldOfView), e.g. 1/360 at fieldOfView 60,
        // around yOffset rather than its spawn height.
        emblem.transform.SetLocalPositionY(Mathf.Sin((Time.time - startTime) * 3f) / (6f * cam.fieldOfView) + yOffset);
    }
}
