/*
 * Holds the game's tuning values as a ScriptableObject asset. It has speed and stopping-power
 * settings, per-entry maneuver force and insensitivity, and the endurance arrays.
 */
using UnityEngine;

public class BowlingConfig : ScriptableObject {
	[System.Serializable]
	public class Maneuver {
		public float force;
		public float insensitivity;
	}

	public float stoppingPowerDelta;
	public float stoppingPowerCutback;
	public float freezedControlInsensitivity;
	public int limitOfAttribute;

	public float[] stoppingPower;
	
	public float lowSpeed;
	public float normalSpeed;
	public float slowSpeed;
	public float fastSpeed;

	public float[] speed;
	public Maneuver[] maneuver;
	public float[] endurance;

	public float armMagic;
}
