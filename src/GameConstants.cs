/*
 * Holds string identifiers for story characters as compile-time constants, among them five tier
 * bosses numbered one through five.
 */
using UnityEngine;

public class GameConstants {

	public const string CharMechanic = "mechanic";
	public const string CharAgent = "agent";
	public const string CharSeller = "seller";
	public const string CharDeliveryBoy = "delivery_boy";
	public const string CharInfluenceGuy = "rivalrace_1";
	public const string CharTier1Boss = "boss_1_docks"; 
	public const string CharTier2Boss = "boss_2_brooklyn"; 
	public const string CharTier3Boss = "boss_3_bridgezone"; 
	public const string CharTier4Boss = "boss_4_chinatown"; 
	public const string CharTier5Boss = "boss_5_vegas"; 
}
