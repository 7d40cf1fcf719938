/*
 * Inspector settings for a debug opponent: use toggles, opponent data and colour override.
 */
using UnityEngine;

public class DebugOpponent : MonoBehaviour 
{
	public bool use;
    public bool forceUse;
	public Opponent opponent;
	public CarColorPreset colorOverride;
}
