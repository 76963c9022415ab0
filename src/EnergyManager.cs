/*
 * Regenerates energy on a real-time countdown and caps it at a configured maximum. Changes are
 * mirrored to UserDataManager, and each one is broadcast as an event. Start must read the
 * configuration before LoadEnergyData, because loading divides by secondsPerEnergy and clamps to
 * maxEnergy. When the app pauses or quits, the countdown and the close time are saved and local
 * notifications are scheduled. The next load credits one unit for each full interval that passed
 * while the app was closed. The ready flag lets callers wait until that load has finished.
 */
using System;
using UnityEngine;
using System.Collections;

public class EnergyManager : MonoSingleton<EnergyManager> {

	int zzzCostToPlay;
	public int secondsPerEnergy;
	int maxEnergy;
	float timer;
	public float secondsRemaining;
	public int currentEnergy;
	bool ready;

	void Start() {
		timer = Time.realtimeSinceStartup;
        zzzCostToPlay = MonoSingleton<ConfigurationManager>.Instance.GetInt("costToPlay");
        maxEnergy = MonoSingleton<ConfigurationManager>.Instance.GetInt("maxPlayerEnergy");
		secondsPerEnergy = MonoSingleton<ConfigurationManager>.Instance.GetInt("secondsPerEnergy");
        LoadEnergyData();
	}

	void OnEnable()
	{
		// Removal works with a new Callback instance, because delegates built from the same method
		// and target compare equal.
		EventManager.AddListener( "DORVERO.SERVICES_CONFIGURATION_UPDATED", new Callback(OnConfigUpdated) );
	}

	void OnDisable()
	{
		EventManager.RemoveListener( "DORVERO.SERVICES_CONFIGURATION_UPDATED", new Callback(OnConfigUpdated) );
	}

	void Update() {
		if (currentEnergy < maxEnergy) {
			// Subtracts the real time elapsed since the last frame. The timer is reset every frame
			// even at full energy, so time spent full never counts toward the next unit.
			secondsRemaining -= Time.realtimeSinceStartup - timer;
			if (secondsRemaining <= 0)
			{
				// At most one unit is awarded per frame. If a long frame leaves the countdown
				// still at or below zero, the following frames award the rest.
				secondsRemaining += secondsPerEnergy;
				AwardEnergy(1);
			}
		}
		timer = Time.realtimeSinceStartup;
	}

    public int GetMaxEnergy() {
        return maxEnergy;
    }
		
	public void AwardEnergy(int extraEnergy) {
		currentEnergy = Mathf.Min(currentEnergy + extraEnergy, maxEnergy);
        MonoSingleton<UserDataManager>.Instance.SetEnergy(currentEnergy);
        SendEnergyUpdatedMessage();
	}

	public void SetEnergy(int energy) {
		// Unlike AwardEnergy and RemoveEnergy, this does not write the value back to
		// UserDataManager.
		currentEnergy = Mathf.Clamp(energy, 0, maxEnergy);
        SendEnergyUpdatedMessage();
    }

	public void RemoveEnergy(int energyToRemove) {
		currentEnergy = Mathf.Max(currentEnergy - energyToRemove, 0);
        MonoSingleton<UserDataManager>.Instance.SetEnergy(currentEnergy);
        SendEnergyUpdatedMessage();
		Debug.Log("Removed energy. Now has: " + currentEnergy);
	}

	public int GetRemainingTimeForNextEnergy() {
		return Mathf.CeilToInt(secondsRemaining);
	}

    public int GetRemainingTimeForMaxEnergy() {
        // The unit in progress counts as the fractional secondsRemaining. Example: max 5, current
        // 2, 300 s per unit, 120.4 s left gives 2*300+120.4 = 720.4, which rounds up to 721.
        return Mathf.CeilToInt(Mathf.Max(maxEnergy - currentEnergy - 1, 0) * secondsPerEnergy + secondsRemaining);
    }

    public int GetRemainingTimeToPlay() {
        if(currentEnergy >= zzzCostToPlay)
            return 0;

        // Example: cost 3, current 1, 300 s per unit, 50 s left gives (3-1-1)*300+50 = 350.
        return Mathf.CeilToInt((zzzCostToPlay - currentEnergy - 1) * secondsPerEnergy + secondsRemaining);
    }

    public int GetRemainingTimeToEnergy(int energy) {
        if(currentEnergy >= energy)
            return 0;

        return Mathf.CeilToInt((energy - currentEnergy - 1) * secondsPerEnergy + secondsRemaining);
    }

    public string GetString() {
        return string.Format("{0}/{1}", MonoSingleton<EnergyManager>.Instance.currentEnergy, MonoSingleton<EnergyManager>.Instance.maxEnergy);
    }

    public string GetRemainingTimeString() {
        int seconds = MonoSingleton<EnergyManager>.Instance.GetRemainingTimeForNextEnergy();
        int minutes = seconds / 60;
        int seconds2 = seconds % 60;
        // Only the seconds are padded, so 125 s reads "2:05". The play-string version below pads
        // minutes too, giving "02:05".
        return string.Format("{0}:{1}", minutes, seconds2.ToString("00"));
    }

    public string GetRemainingTimeToPlayString() {
        int seconds = GetRemainingTimeToPlay();
        int minutes = seconds / 60;
        int seconds2 = seconds % 60;
        return string.Format("{0}:{1}", minutes.ToString("00"), seconds2.ToString("00"));
    }

    public bool HasEnoughToPlay(int levelNumber) {
        if (levelNumber == 1)
            return true;

        return currentEnergy >= GetCostToPlay(levelNumber);
    }

    public bool HasEnoughToPlay() {
        return currentEnergy >= zzzCostToPlay;
    }

    public int GetCostToPlay(int levelNumber) {
        // Levels 1 and 2 cost nothing. HasEnoughToPlay also returns true for level 1 without
        // comparing.
        if(levelNumber == 1 || levelNumber == 2)
            return 0;

        return zzzCostToPlay;
    }

    public float GetFillPercentage() {
        // Both operands are converted to float so the result is not truncated: 3 of 5 gives 0.6.
        return (MonoSingleton<EnergyManager>.Instance.currentEnergy * 1f) / (MonoSingleton<EnergyManager>.Instance.maxEnergy * 1f);
    }

	void OnApplicationPause(bool loseFocus) {
		if (loseFocus) {
			SaveEnergyData ();
			SetNotifications ();
		} else {
			CancelNotifications ();
		}
	}


	protected override void OnApplicationQuit() {
		SaveEnergyData ();
		SetNotifications ();
		base.OnApplicationQuit ();
	}

	void SaveEnergyData() {
		PlayerPrefs.SetInt ("SecondsToNextEnergy", GetRemainingTimeForNextEnergy() );
		// The close time comes from UnbiasedTime and is stored as DateTime.ToBinary text,
		// encrypted with the configured password.
		SecurePlayerPrefs.SetString ("CloseTime", UnbiasedTime.Instance.Now ().ToBinary ().ToString (), MonoSingleton<ConfigurationManager>.Instance.GetPassword ());
		PlayerPrefs.Save ();
	}

	void LoadEnergyData() {
		// These defaults apply when no close time was saved, for example on a first run, which
		// then fills energy to maximum.
		secondsRemaining = secondsPerEnergy;
        currentEnergy = MonoSingleton<UserDataManager>.Instance.GetEnergy();
		Debug.Log ("Set current energy to: " + currentEnergy);
		if (SecurePlayerPrefs.HasKey ("CloseTime")) {
			long closeValue = Convert.ToInt64 (SecurePlayerPrefs.GetString ("CloseTime", MonoSingleton<ConfigurationManager>.Instance.GetPassword ()));
			DateTime closeDate = DateTime.FromBinary (closeValue);
			Debug.Log("Set closeDate");
			// Both saved keys are deleted once read, so a later load cannot credit the same
			// offline time twice.
			SecurePlayerPrefs.DeleteKey ("CloseTime");
			var timespan = UnbiasedTime.Instance.Now().Subtract( closeDate );
			Debug.Log("Time difference: " + timespan.TotalSeconds.ToString());
			int secondsPassed = (int) ( timespan.TotalSeconds );
			Debug.Log("Set seconds passed to: " + secondsPassed);
			int secondsRemainingFromLastSession = secondsPerEnergy;
			if ( PlayerPrefs.HasKey("SecondsToNextEnergy") ){
				secondsRemainingFromLastSession = PlayerPrefs.GetInt("SecondsToNextEnergy");
				PlayerPrefs.DeleteKey("SecondsToNextEnergy");
			}
			// Adds back the part of the interval already used before closing. Example: 300 s per
			// unit, 120 s left at close, 1000 s offline gives 1000+180 = 1180, which awards 3
			// units and leaves 300-280 = 20 s.
			secondsPassed += secondsPerEnergy - secondsRemainingFromLastSession;
			Debug.Log("Updated seconds passed to: " + secondsPassed);
			Debug.Log("Extra AwardedEnergy: " + (secondsPassed / secondsPerEnergy));
			AwardEnergy( secondsPassed / secondsPerEnergy );
			// The time already spent on the next unit comes off its countdown.
			secondsRemaining = secondsPerEnergy - secondsPassed % secondsPerEnergy;
		} else {
			AwardEnergy(maxEnergy);
		}
        PlayerPrefs.Save();
		ready = true;
	}

	void SetNotifications() {
		// Cancels first so that repeated pauses do not stack duplicate notifications.
		CancelNotifications ();
		if (currentEnergy < maxEnergy) {
            // Fires at the moment energy would reach maximum if nothing else changed.
            MonoSingleton<LocalNotificationService>.Instance.ScheduleLocalNotification(Language.Get("NOTIFICATION_YOU_HAVE_FULL_ENERGY"), GetRemainingTimeForMaxEnergy());
		}
		// Picks one of two one-day texts depending on whether the store reports at least 10000
		// currency; the one-week reminder is always scheduled.
		if (MonoSingleton<StoreService>.Instance.GetTotalCurrency () >= 10000) {
            MonoSingleton<LocalNotificationService>.Instance.ScheduleLocalNotification(Language.Get("NOTIFICATION_1_DAY_NO_PLAY_10000_CANDY"), 24 * 60 * 60);
        } else {
            MonoSingleton<LocalNotificationService>.Instance.ScheduleLocalNotification(Language.Get("NOTIFICATION_1_DAY_NO_PLAY"), 24*60*60 );
		}
        MonoSingleton<LocalNotificationService>.Instance.ScheduleLocalNotification(Language.Get("NOTIFICATION_1_WEEK_NO_PLAY"), 7*24*60*60);
	}

	void CancelNotifications()
	{
        MonoSingleton<LocalNotificationService>.Instance.CancelScheduledNotifications();
	}

	void SendEnergyUpdatedMessage() {
        EventManager.Broadcast( "SNAKE.ENERGY_UPDATED", MessengerMode.DONT_REQUIRE_LISTENER );
	}

    public IEnumerator AddEnergyWhenReady(int quantity) {
        // Before Start runs, maxEnergy is 0, so an early AwardEnergy would clamp the total to 0.
        // The loop yields one frame at a time until loading sets ready.
        while(!ready) {
            yield return null;
        }

        AwardEnergy(quantity);
    }

    void OnConfigUpdated()
    {
        // Only the play cost is refreshed here; maxEnergy and secondsPerEnergy keep the values
        // read in Start.
        zzzCostToPlay = MonoSingleton<ConfigurationManager>.Instance.GetInt("costToPlay");
    }
}
