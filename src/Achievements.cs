/// <summary>
/// Tracks achievement progress in per-ID SGAchievement records obtained through
/// GM.SG.GetCreateAchievement, and unlocks an achievement once its value reaches a fixed target.
/// The stat setters store an absolute value and check progress only when that value changed. The
/// event counters add one per call and check progress every time. SetAchievementProgress unlocks
/// when the value divided by the target is at least 1.
/// </summary>
public static class Achievements {
	public static readonly string[] AchievementIDs = new string[] {
		"ach_stomach_cake",
		"ach_suit_looter",
		"ach_finders_keepers",
		"ach_all_monsters",
		"ach_bustin",
		"ach_chill",
		"ach_sparing",
		"ach_free_beard",
		"ach_twinkle",
		"ach_mystery_buff",
		"ach_poend",
		"ach_nogport",
		"ach_powder",
		"ach_apricot",
		"ach_deadlands",
		"ach_not_invited"
	};

	/// <summary>
	/// Progress is checked against 100 only when the stored value changed; e.g. 99 and then 100
	/// unlocks on the second call, while a repeated 100 does nothing.
	/// </summary>
	public static void UpdateCakeStat(int value) {
		if (SetAchievementValue("ach_stomach_cake", value))
			SetAchievementProgress("ach_stomach_cake", value, 100.0f);
	}

	public static void UpdateStarStat(int value) {
		if (SetAchievementValue("ach_twinkle", value))
			SetAchievementProgress("ach_twinkle", value, 150.0f);
	}

	public static void UpdateGoldStat(int value) {
	}
	
	public static void IncMessageBottleStat() {
		// Each call adds one; the 13th call gives 13/13 = 1 and unlocks.
		int val = IncAchievementValue("ach_mystery_buff");
		SetAchievementProgress("ach_mystery_buff", val, 13.0f);
	}
	
	public static void CostumeUnlocked() {
		int val = IncAchievementValue("ach_suit_looter");
		SetAchievementProgress("ach_suit_looter", val, 5);
	}
	
	public static void TreasureChestOpened() {
		int val = IncAchievementValue("ach_finders_keepers");
		SetAchievementProgress("ach_finders_keepers", val, 25);
	}
	
	public static void SpareBooginChallengeCompleted() {
		int val = IncAchievementValue("ach_sparing");
		SetAchievementProgress("ach_sparing", val, 5);
	}
	
	public static void VillagerFreed() {
		int val = IncAchievementValue("ach_free_beard");
		SetAchievementProgress("ach_free_beard", val, 10);
	}
	
	public static void PoeQuestCompleted() {
		int val = IncAchievementValue("ach_poend");
		SetAchievementProgress("ach_poend", val, 4);
	}
	
	//if it returns true, you need to call SetAchievementProgress too
	public static bool SetAchievementValue(string id, int value) {
		SGAchievement ach = GM.SG.GetCreateAchievement(id);
		// An unchanged value returns false so the caller skips the progress check.
		if (ach.value != value) {
			ach.value = value;
			return true;
		}
		return false;
	}

	public static int IncAchievementValue(string id) {
		SGAchievement ach = GM.SG.GetCreateAchievement(id);
		ach.value += 1;
		return ach.value;
	}
	
	public static void SetAchievementProgress(string id, float value, float target) {
		// Float division; e.g. 4 of 5 gives 0.8 and leaves the achievement locked.
		float percent = value / target;
		if (percent >= 1) {
			UnlockAchievement(id);
		}
	}
	
	public static void UnlockAchievement(string id) {
		SGAchievement ach = GM.SG.GetCreateAchievement(id);
		if (ach.unlocked)
			return;

		ach.unlocked = true;
		// An achievement unlocked with no counted value gets value 1; the call with 1/1 re-enters
		// UnlockAchievement, which returns at once because unlocked is already true.
		if (ach.value == 0) {
			ach.value = 1;
			SetAchievementProgress(id, 1, 1);
		}
	}

	public static void ResetAchievements() { }

	public static void ShowAchievements() { }
}
