/*
 * Inspector settings for a debug player: use toggle, car parameters and colour override.
 */
using UnityEngine;

public class DebugPlayer : MonoBehaviour 
{
	public bool use;
	public CarParams carParams;
	public CarColorPreset colorOverride;
}
