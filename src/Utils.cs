/*
 * Holds static helpers that compare magnitudes and map zone ids, affinities and challenge types to
 * numbers, icon names and unlock checks. Matching is exact and case-sensitive. The unlock checks
 * turn an affinity into a name and ask GM.SG.CheckEventTriggered whether that name plus "_found"
 * has fired.
 */
using UnityEngine;

public static class Utils {
	
	/// <summary>
	/// Compares magnitudes and ignores sign: AbsGreater(-5, 3) is true, and AbsGreater(3, -3) is
	/// false.
	/// </summary>
	public static bool AbsGreater (int a, int b) {
		return Mathf.Abs(a) > Mathf.Abs(b);
	}
	
	public static bool AbsGreater (float a, float b) {
		return Mathf.Abs(a) > Mathf.Abs(b);
	}
	
	/// <summary>
	/// Maps the five known zone ids to 0 through 4. Any other id returns -1, including one that
	/// differs only in case.
	/// </summary>
	public static int ZoneToInt (string zoneID) {
		int zone = -1;
		switch(zoneID) {
			case "Village":
				zone = 0;
				break;
			case "nogport_meadows":
				zone = 1;	
				break;		
			case "powder_peaks":
				zone = 2;	
				break;		
			case "apricot_acres":
				zone = 3;	
				break;		
			case "deadlands":
				zone = 4;	
				break;		
			default:
				break;
		}
		
		return zone;
	}

    /// <summary>
    /// Returns an empty string for any affinity outside the six listed.
    /// </summary>
    public static string GetAffinityIcon (string affinity) {
        string iconName = string.Empty;
        switch(affinity) {
            case "Cursus":
                iconName = "icon_charge";
                break;
            case "Attono":
                iconName = "icon_stun_crystal";
                break;
            case "Mora":
                iconName = "icon_freeze";
                break;
            case "Infra":
                iconName = "icon_dig";
                break;
            case "Vomo":
                iconName = "icon_barf";
                break;
            case "Natura":
                iconName = "icon_nature";
                break;
            default:
                break;
        }
        return iconName;
    }
	
    /// <summary>
    /// The gold and treasure types share the coin icon, and unlisted challenge types get an empty
    /// string.
    /// </summary>
    public static string GetChallengeIcon (SGLevel.SGChallenge ch) 
	{
        string icon= string.Empty;
        switch(ch.type) {
            case "cake":
				icon = "cake";
				break;
			case "gold":
            case "treasure":
				icon = "coin";
				break;
			case "noboogins":
				icon = "no_defeat_enemies_icon";
				break;
			case "boogins":
				icon = "defeat_enemies_icon";
				break;
			case "villager":
				icon = "save_vill_icon";
				break;
			case "timer":
				icon = "timer";
				break;
			case "noskill":
				icon = "no_icon";
				break;
				
            default:
                break;
        }
		
        return icon;
	}

    /// <summary>
    /// Example: Mora builds biff_found. An unlisted affinity leaves boss empty, so the check is on
    /// _found alone.
    /// </summary>
    public static bool AffinityPrimaryUnlocked(string affinity) {
        string boss = string.Empty;
        switch(affinity) {
            case "Cursus":
                boss = "groggnar";
                break;

            case "Attono":
                boss = "eek";
                break;

            case "Mora":
                boss = "biff";
                break;

            case "Infra":
                boss = "claude";
                break;

            case "Vomo":
                boss = "prizzy";
                break;

            case "Natura":
                boss = "poot";
                break;
        }
		
		return GM.SG.CheckEventTriggered(boss + "_found");
    }

    /// <summary>
    /// Uses a different set of names from the primary check. Vomo maps to NONE, so it checks
    /// NONE_found.
    /// </summary>
    public static bool AffinitySecondaryUnlocked(string affinity) {
        string boss = string.Empty;
        switch(affinity) {
            case "Cursus":
                boss = "boogin_king_good";
                break;

            case "Attono":
                boss = "wattson";
                break;

            case "Mora":
                boss = "pip";
                break;

            case "Infra":
                boss = "terrance";
                break;

            case "Vomo":
                boss = "NONE";
                break;

            case "Natura":
                boss = "hucklebaum";
                break;
        }

        return GM.SG.CheckEventTriggered(boss + "_found");
    }
}
