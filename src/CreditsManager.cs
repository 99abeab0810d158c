/*
 * Keeps the player's credit balance, best balance and dealer-tip total in PlayerPrefs behind one
 * persistent instance; the first CreditsManager survives scene loads and later ones destroy
 * themselves. Each getter writes its default on first read, so initCredits only matters before
 * CREDITS exists. Every credits write goes through the setter, which clamps at zero, raises the
 * highscore and fires onCreditChanged. ManageDailyRefund tops up an empty balance once per UTC
 * calendar day.
 */
using UnityEngine;

public class CreditsManager : MonoBehaviour {
	public static CreditsManager manager = null;
	public int initCredits;
	
    public delegate void CreditNotification(float newCreditValue, bool isGreater);
    public event CreditNotification onCreditChanged;
   
	void Awake() {
		if(!manager) {
			manager = this;
		  	DontDestroyOnLoad(gameObject);
		}
		else {
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Both dates are cut to UTC midnight, so any later calendar day counts, even a minute past
	/// midnight, while the same day gives Days 0. The stored string must be three '-' separated
	/// integers, as ManageDailyRefund writes it.
	/// </summary>
	private bool latestRefundIsMoreThanOneDayOld {
		get {
			System.DateTime dateUTCNow = new System.DateTime(System.DateTime.UtcNow.Year, System.DateTime.UtcNow.Month, System.DateTime.UtcNow.Day);
			string latestRefundDateStr = PlayerPrefs.GetString("LATEST_DAILY_REFUND");
			string[] dateArray = latestRefundDateStr.Split('-');
			System.DateTime dateLatestRefund = new System.DateTime(int.Parse(dateArray[0]), int.Parse(dateArray[1]), int.Parse(dateArray[2]));
			System.TimeSpan timeSpan = dateUTCNow - dateLatestRefund;
			
			return timeSpan.Days > 0;
		}
	}
	
	public void ManageDailyRefund() {
		if(credits < 1) {
			if(!PlayerPrefs.HasKey("LATEST_DAILY_REFUND") || latestRefundIsMoreThanOneDayOld) {
				// The int cast drops any fraction, so a dailyCredits of 100.7 grants 100; going
				// through the setter also fires onCreditChanged.
				credits += (int)GameParameters.manager.dailyCredits;
				PlayerPrefs.SetString("LATEST_DAILY_REFUND", string.Format("{0:D04}-{1:D02}-{2:D02}",System.DateTime.UtcNow.Year,System.DateTime.UtcNow.Month,System.DateTime.UtcNow.Day));
				EtceteraAndroid.showAlert(LANG.manager.TEXT("DAILY_REFUND"), string.Format(LANG.manager.TEXT("DAILY_REFUND_MSG"), (int)GameParameters.manager.dailyCredits), "OK");
			}
		}
	}
	
	public float credits {
		get {
			if(!PlayerPrefs.HasKey("CREDITS")) {
				PlayerPrefs.SetFloat("CREDITS", initCredits);
			}
			return PlayerPrefs.GetFloat("CREDITS");
		}
		set {  
			// Compared with the old balance before storing, and the event reports the clamped
			// value: setting -20 from 50 stores 0 and notifies (0, false).
			bool isGreater =  (credits < value);     
			PlayerPrefs.SetFloat("CREDITS", Mathf.Max(value, 0));
            highscoreCredit = credits;
            if (onCreditChanged != null)
            {
                onCreditChanged(credits, isGreater);
            }
		}
	}
	
	public float highscoreCredit {
		get {
			if(!PlayerPrefs.HasKey("CREDITS_HIGHSCORE")) {
				PlayerPrefs.SetFloat("CREDITS_HIGHSCORE", 0);
			}
			return PlayerPrefs.GetFloat("CREDITS_HIGHSCORE");
		}
		set {
            // Reports only when a GameCenterCustomManager exists and the value beats the stored
            // best; the Max below keeps the stored best from ever decreasing.
            if (GameCenterCustomManager.manager && value > highscoreCredit)
            {
                GameCenterCustomManager.manager.GameCenterSetBestScore((int)value);
            }
			PlayerPrefs.SetFloat("CREDITS_HIGHSCORE", Mathf.Max(highscoreCredit, value, 0));
		}
	}

    public int dealerTips
    {
        get
        {
            if (!PlayerPrefs.HasKey("CREDITS_DEALER_TIPS"))
            {
                PlayerPrefs.SetInt("CREDITS_DEALER_TIPS", 0);
            }
            return PlayerPrefs.GetInt("CREDITS_DEALER_TIPS");
        }
        set
        {
            PlayerPrefs.SetInt("CREDITS_DEALER_TIPS", Mathf.Max(value, 0));
        }
    }
   
}
