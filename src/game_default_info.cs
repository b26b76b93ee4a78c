/*
 * Defines a serializable slow effect (duration, strength, obstacle object) and the set of game
 * type values.
 */
using UnityEngine;
using System;

[Serializable]
public partial struct SlowEffects{
	public float slowDuration;
	public float slowDownStrength;
	public GameObject obsticle;
}
public enum GameTypes{
	PointsTime,
	PointsTurns,
	BringDownTime,
	BringDownTurns,
	CollectTime,
	CollectTurns,
	JellyTime,
	JellyTurns,
	RocketTurns,
	RocketTime
};
