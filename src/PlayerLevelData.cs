/*
 * Per-level settings: XP needed for the next level, a reward, and whether fuel is refilled.
 */
using System;

[Serializable]
public class PlayerLevelData
{
    public int xpToNextLevel;
    public int reward;
    public bool refillFuel;

    public PlayerLevelData(int xp, int reward, bool refillFuel)
    {
        this.xpToNextLevel = xp;
        this.reward = reward;
        this.refillFuel = refillFuel;
    }

    public PlayerLevelData()
    {

    }
}
