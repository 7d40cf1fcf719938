/*
 * Tracks progress through a fixed ladder of boss races as one step counter, CurrentTotalStep,
 * which indexes the races array and is saved and loaded as a plain integer. The running totals 2,
 * 4, 6 and 9 split the races among four bosses. CurrentBoss, LastBoss and the two completion
 * methods map the counter onto a boss index and a step within that boss. Advance moves the counter
 * until it equals MaxStep; after that IsCompleted holds and CanRace fails.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Progress inside one boss: races done within it, races it has, and whether the group's final race
/// has been reached.
/// </summary>
public struct BossCompletion
{
    public int currentStep;
    public int totalSteps;
    public bool isLast;

    public BossCompletion(int currentStep, int totalSteps)
    {
        this.currentStep = currentStep;
        this.totalSteps = totalSteps;
        this.isLast = false;
    }

    public BossCompletion(int currentStep, int totalSteps, bool isLast)
    {
        this.currentStep = currentStep;
        this.totalSteps = totalSteps;
        this.isLast = isLast;
    }
}

[Serializable]
public class BossRaceGroup : RaceGroup<BossRaceData>
{
    public string[] bossPicIds;

    private int[] bossStepCounts = new int[] {2, 2, 2, 3};
    /// <summary>
    /// Cumulative race counts. Boss i owns the steps from the previous total up to
    /// bossStepTotals[i] - 1, so boss 2 owns steps 4 and 5.
    /// </summary>
    private int[] bossStepTotals = new int[] {2, 4, 6, 9};

    public BossRaceGroup()
        : base()
    {
        this.mapPosition = new Vector2(0f, 0f);
    }

    [XmlIgnore]
    public int CurrentTotalStep
    {
        get;
        set;
    }

    public int MaxStep
    {
        get
        {
            return races.Length;
        }
    }

    public int CurrentBoss
    {
        get
        {
            int boss = bossStepTotals.Length - 1;
            // Walks down from the last boss while the previous boss's total still exceeds the
            // step. For step 5, 6 > 5 gives boss 2, then 4 > 5 fails, so the result is 2. Step 0
            // falls to 0, and any step of 6 or more stays at 3.
            for (int current = this.CurrentTotalStep; boss > 0 && bossStepTotals[boss - 1] > current; boss--) { }
            return boss;
        }
    }

    public int LastBoss
    {
        get
        {
            int boss = bossStepTotals.Length - 1;
            for (int current = Mathf.Max(this.CurrentTotalStep - 1, 0); boss > 0 && bossStepTotals[boss - 1] > current; boss--) { }
            return boss;
        }
    }

    public BossCompletion GetLastBossCompletion()
    {
        // Steps back one race, computes through the CurrentBoss getter, then restores the counter
        // below, so the call leaves the state unchanged.
        CurrentTotalStep--;
        int boss = this.CurrentBoss;
        int stepsInThisBoss = 0;
        if (boss == 0)
        {
            stepsInThisBoss = this.CurrentTotalStep;
        }
        else
        {
            stepsInThisBoss = this.CurrentTotalStep - bossStepTotals[boss - 1];
        }

        bool isLast = CurrentTotalStep >= MaxStep - 1;
        CurrentTotalStep++;
        // isLast is set from the decremented step, i.e. the race just completed.
        return new BossCompletion(stepsInThisBoss, bossStepCounts[boss], isLast);
    }

    /// <summary>
    /// For step 5 this gives boss 2, with 5 - 4 = 1 step done of bossStepCounts[2] = 2.
    /// </summary>
    public BossCompletion GetCurrentBossCompletion()
    {
        int boss = this.CurrentBoss;
        int stepsInThisBoss = 0;
        if (boss == 0)
        {
            stepsInThisBoss = this.CurrentTotalStep;
        }
        else
        {
            stepsInThisBoss = this.CurrentTotalStep - bossStepTotals[boss - 1];
        }
        return new BossCompletion(stepsInThisBoss, bossStepCounts[boss], CurrentTotalStep >= MaxStep - 1);
    }

    public override BossRaceData GetCurrentRace()
    {
        if (this.CurrentTotalStep >= MaxStep)
        {
            return races[Mathf.Min(this.CurrentTotalStep, MaxStep - 1)];
        }

        return races[this.CurrentTotalStep];
    }

    public bool Advance()
    {
        if (CurrentTotalStep < MaxStep)
        {
            CurrentTotalStep++;
            return true;
        }
        return false;
    }

    public bool IsCompleted()
    {
        return CurrentTotalStep >= MaxStep;
    }

    public override void Setup(int tier)
    {
        base.Setup(tier);
        this.bossPicIds = new string[4];
        // Takes the picture override of each boss's final race, at indices 1, 3, 5 and 8, so races
        // must hold at least nine entries.
        for (int i = 0; i < bossStepTotals.Length; i++)
        {
            this.bossPicIds[i] = this.races[this.bossStepTotals[i] - 1].picIdOverride;
        }
    }

    public override string DefaultNameId
    {
        get
        {
            return "map_label_boss";
        }
    }

    public override string DefaultDescriptionId
    {
        get
        {
            return "map_desc_boss";
        }
    }

    public override bool CanRace()
    {
        return MaxStep > 1 && this.isUnlocked && !IsCompleted();
    }

    public override string GetSaveString()
    {
        return CurrentTotalStep.ToString();
    }

    public override void LoadFromString(string savedString)
    {
        CurrentTotalStep = int.Parse(savedString);
    }

    public string MainBossMapPicId
    {
        get
        {
            return this.MapPicId;
        }
    }

    public void SetDebugAlmostWon()
    {
        this.CurrentTotalStep = this.MaxStep - 1;
    }
}
