/*
 * Declares an empty sealed Game_SingleTonGameObject subclass and a separate enum of notification
 * kinds.
 */
using UnityEngine;

public sealed class Game_NotificationManager : Game_SingleTonGameObject<Game_NotificationManager> { }

	/// <summary>
	/// Declared outside the class, so callers use NotificationType without qualifying it.
	/// </summary>
	public enum NotificationType {
		energyRefill,
		energyMax,
		vigorMax,
		petroleumMax,
		buildingUpGradeDone,
		buildingGarrisonDone,
		duelDoublePoint,
		arenaReward
	}
