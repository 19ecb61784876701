/*
 * Penalises low passenger comfort during the takeoff state. Outside challenges, while comfort
 * stays under 0.7, a timer raises an alert level from 1 to 3. Each step deducts from the level's
 * comfort stat and shows one crew message. Comfort at or above 0.7, or a challenge, resets the
 * level, timer and shown counter.
 */
using UnityEngine;


public class LevelComfort : MonoBehaviour {
	int alertLevel = 0;
	int alertLevelShowed = 0;
	float alertLevelTime = 0;
	
	void FixedUpdate() {
		
		if (Level.ActiveLevel != null && Level.ActiveLevel.ActiveAircraft != null && Level.ActiveLevel.ActiveAircraft.Stato == eAereoState.DECOLLO && Master.GameState == eGameState.PLAYING && !Master.Paused) {
			
			if (RW_Main.Activity.isChallenge == false && StateManager.ActiveStateManager.Comfort < 0.7f) {
				
				alertLevelTime += Time.deltaTime;
				// Thresholds are checked from the highest down, so at most one level is added per
				// physics step; for example, after 1.2 seconds the level is 1, and after 6.1
				// seconds it is 2.
				if (alertLevelTime > 10 && alertLevel < 3) {
					incrementAlertLevel();
				} else if (alertLevelTime > 6 && alertLevel < 2) {
					incrementAlertLevel();
				} else if (alertLevelTime > 1 && alertLevel < 1) {
					incrementAlertLevel();
				}
				showAlertLevel();
				
				
			} else {
				alertLevel = 0;
				alertLevelTime = 0;
				alertLevelShowed = 0;
			}
			
		}
	}
	
	/// <summary>
	/// The deductions grow by level, 0.1 then 0.3 then 0.5, for a total of 0.9 once all three have
	/// fired.
	/// </summary>
	void incrementAlertLevel() {
		alertLevel++;
		switch (alertLevel) {
		case 1: Level.ActiveLevel.StatsComfort -= 0.1f; break;
		case 2: Level.ActiveLevel.StatsComfort -= 0.3f; break;
		case 3: Level.ActiveLevel.StatsComfort -= 0.5f; break;
		}
	}
	
	/// <summary>
	/// alertLevelShowed trails alertLevel so that each level's message is shown once.
	/// </summary>
	void showAlertLevel() {
		if (alertLevelShowed < alertLevel) {
			TextMessageEntity msg = null;
			switch (alertLevel) {
			case 1:
				msg = TextMessageEntity.CreateLocalized("gen_comfort_alert1", TextMessageEntity.Character.Crew, TextMessageEntity.MessageUrgency.Moderate, 6F, true, new string[] {}); break;
			case 2:
				msg = TextMessageEntity.CreateLocalized("gen_comfort_alert2", TextMessageEntity.Character.Crew, TextMessageEntity.MessageUrgency.Moderate, 6F, true, new string[] {}); break;
			case 3:
				msg = TextMessageEntity.CreateLocalized("gen_comfort_alert3", TextMessageEntity.Character.Crew, TextMessageEntity.MessageUrgency.Moderate, 6F, true, new string[] {}); break;
			}
			if(msg != null)
			{
				msg.Show();
			}
			alertLevelShowed = alertLevel;
		}
	}
}
