/*
 * Keeps one shared set of emblem objects: five ordinary and five master slots, indexed by tier,
 * plus loading of emblem prefabs from Resources. The spawn methods only instantiate and return.
 * Slots are filled separately through SetEmblem or SetMasterEmblem. The ToGameplay methods later
 * read the same tier index to start that emblem's MenuOut animation.
 */
using UnityEngine;

public class BossEmblem
{
    public GameObject[] emblems;
    public GameObject[] masterEmblems;
    public bool fromBossRace;
    public bool canGo;

    static BossEmblem instance = null;


    string direction = "Prefabs/s0";
    string emblem = "_emblem";
    string emblemStatic = "_emblemStatic";
    
    BossEmblem()
    {
        emblems = new GameObject[5];
        masterEmblems = new GameObject[5];

    }

    /// <summary>
    /// Created on first access and reused afterwards; the private constructor leaves every slot
    /// null.
    /// </summary>
    public static BossEmblem Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new BossEmblem();
            }
            return instance;
        }
    }

    /// <summary>
    /// tier must be 0 to 4 because both arrays have five slots; other values throw
    /// IndexOutOfRangeException.
    /// </summary>
    public void SetEmblem(GameObject em, int tier)
    {
        emblems[tier] = em;
    }
    public void SetMasterEmblem(GameObject em, int tier)
    {
        masterEmblems[tier] = em;
    }

    public void ToGameplayAnimation(int tier)
    {
        if (emblems[tier] != null)
        {
            if (emblems[tier].activeSelf == true)
            {
                EmblemAnimScript eas = emblems[tier].GetComponent<EmblemAnimScript>();
                // The animation receives the one-based tier, so slot 0 passes 1, while the master
                // variant passes 0.
                eas.MenuOut(tier +1);
            }
        }

    }
    public void ToGameplayMasterAnimation(int tier)
    {
        if (masterEmblems[tier] != null)
        {
            EmblemAnimScript eas = masterEmblems[tier].GetComponent<EmblemAnimScript>();
            if (eas.gameObject.activeSelf == true)
                eas.MenuOut(0);

        }

    }
    public GameObject SpawnMasterEmblem()
    {
        // The tier is fixed at 6, giving the path Prefabs/s06_emblem.
        string emPath = $"{direction}{6}{emblem}";
        var em = Resources.Load<GameObject>(emPath);
        return GameObject.Instantiate(em);
    }

    public GameObject SpawnEmblem(string tier, bool staticEmblem)
    {
        string em;
        if (staticEmblem)
        {
            em = emblemStatic;
        }
        else
        {
            em = emblem;
        }
        // For example, tier "2" with staticEmblem true gives Prefabs/s02_emblemStatic.
        string emPath = $"{direction}{tier}{em}";
        var emGameObj = Resources.Load<GameObject>(emPath);
        return GameObject.Instantiate(emGameObj);
    }
}
