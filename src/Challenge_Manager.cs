/*
 * Records which of the selected level's challenges the player has met by OR-ing bits from
 * GM.CHALLENGES into the level's challengesMask, where bit i belongs to the level's i-th
 * challenge. During play, other code reports events through ChallengeComplete, BestTime,
 * BooginKilled and ActionUsed; these either set bits directly or set per-run flags.
 * EndLevelChallenges then checks each end-of-level condition against those flags and the scene,
 * and shows the challenge panel. Bits are only ever added, never cleared.
 */
using UnityEngine;

public class Challenge_Manager : MonoBehaviour
{
	public static Challenge_Manager instance = null; // singleton
	
	/// <summary>
	/// Level whose challenges, mask and best time every method reads or writes; taken from
	/// Scene_Manager.selectedLevel in Awake.
	/// </summary>
	private SGLevel levelData;
	
	private bool booginKilled = false;
	/// <summary>
	/// One flag per action name accepted by ActionUsed. A noskill challenge whose option names the
	/// action passes only while its flag stays false.
	/// </summary>
	private bool cursus = false;
	private bool attono = false;
	private bool mora = false;
	private bool infra = false;
	private bool natura = false;
	private bool vomo = false;
	
	
    // Use this for initialization
    public void Awake ()
	{
		Challenge_Manager.instance = this;
		levelData = Scene_Manager.selectedLevel;
	}
	
	/// <summary>
	/// Only the first challenge whose type matches is marked, and its list index picks the bit. For
	/// example, a match at index 2 ORs GM.CHALLENGES[2] into the mask; a type not in the list
	/// changes nothing.
	/// </summary>
	public void ChallengeComplete(string challenge)
	{
		for(int i = 0; i < levelData.challenges.Count; i++)
		{
			if(levelData.challenges[i].type == challenge)
			{
				levelData.challengesMask = levelData.challengesMask | GM.CHALLENGES[i];
				return;
			}
		}
	}
	
	public void BestTime(int time)
	{
		// -1 means no recorded time, so the first reported time is kept; after that only strictly
		// faster times are kept. For example, 120 then 95 stores 95, and a later 110 leaves 95.
		if(levelData.bestTime == -1 || (time < levelData.bestTime))
			levelData.bestTime = time;
	}
	
	public void BooginKilled()
	{
		booginKilled = true;
	}
	
	public void ActionUsed(string action)
	{
		switch(action)
		{
		case "cursus":
			cursus = true;
			break;
			
		case "attono":
			attono = true;
			break;
			
		case "mora":
			mora = true;
			break;
			
		case "infra":
			infra = true;
			break;
			
		case "natura":
			natura = true;
			break;
			
		case "vomo":
			vomo = true;
			break;
		}
	}
	
	public void EndLevelChallenges()
	{
		for(int i = 0; i < levelData.challenges.Count; i++)
		{
			switch(levelData.challenges[i].type)
			{
			case "noskill":
				switch(levelData.challenges[i].option)
				{
				case "cursus":
					if(!cursus)
						levelData.challengesMask = levelData.challengesMask | GM.CHALLENGES[i];
					break;
					
				case "attono":
					if(!attono)
						levelData.challengesMask = levelData.challengesMask | GM.CHALLENGES[i];
					break;
					
				case "mora":
					if(!mora)
						levelData.challengesMask = levelData.challengesMask | GM.CHALLENGES[i];
					break;
					
				case "infra":
					if(!infra)
						levelData.challengesMask = levelData.challengesMask | GM.CHALLENGES[i];
					break;
					
				case "natura":
					if(!natura)
						levelData.challengesMask = levelData.challengesMask | GM.CHALLENGES[i];
					break;
					
				case "vomo":
					if(!vomo)
						levelData.challengesMask = levelData.challengesMask | GM.CHALLENGES[i];
					break;
				}
				break;
				
			case "timer":
				// Compares the stored best time against the option parsed as an integer. For
				// example, option "90" with a best time of 85 sets bit i.
				if(levelData.bestTime <= int.Parse(levelData.challenges[i].option))
						levelData.challengesMask = levelData.challengesMask | GM.CHALLENGES[i];
				break;
				
			case "gold":
				int goldFound = 0;
				
				// Count gold pickups on the off-realm
				if(DarkTear_Behavior.inDarkRealm)
				{
					foreach(GameObject obj in DarkTear_Behavior.LightRealmObjects)
					{
						if(obj != null && obj.CompareTag("Gold")) goldFound++;
					}
				}
				else
				{
					foreach(GameObject obj in DarkTear_Behavior.DarkRealmObjects)
					{
						if(obj != null && obj.CompareTag("Gold")) goldFound++;
					}
				}
				
				// If there are no gold objects left and there are no Gold objects on the off_realm
				// then consider the challenge complete
				if( GameObject.FindGameObjectsWithTag("Gold").Length == 0 && goldFound == 0 )
					levelData.challengesMask = levelData.challengesMask | GM.CHALLENGES[i];
				break;
				
			case "boogins":
				int enemyFound = 0;
				
				// Count enemies on the off-realm
				if(DarkTear_Behavior.inDarkRealm)
				{
					foreach(GameObject obj in DarkTear_Behavior.LightRealmObjects)
					{
						if(obj != null && obj.CompareTag("Enemy")) enemyFound++;
					}
				}
				else
				{
					foreach(GameObject obj in DarkTear_Behavior.DarkRealmObjects)
					{
						if(obj != null && obj.CompareTag("Enemy")) enemyFound++;
					}
				}
				
				// If there are no enemy objects left and there are no Enemy objects on the off_realm
				// then consider the challenge complete
				if( GameObject.FindGameObjectsWithTag("Enemy").Length == 0 && enemyFound == 0 )
					levelData.challengesMask = levelData.challengesMask | GM.CHALLENGES[i];
				break;
				
			case "noboogins":
				if(!booginKilled)
				{
					// Checked before the bit is set, so the achievement fires only when this
					// challenge goes from unmet to met.
					if((levelData.challengesMask & GM.CHALLENGES[i]) == 0)
						Achievements.SpareBooginChallengeCompleted();
					
					levelData.challengesMask = levelData.challengesMask | GM.CHALLENGES[i];
				}
				break;
			}
		}
		
		ChallengePanel.instance.Show();
	}
}
