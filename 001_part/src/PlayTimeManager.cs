/*
 * Adds frame time to the saved play time while a game runs and no save is busy, capped at
 * PlayTimeMax, and formats seconds as hours:minutes.
 */
using UnityEngine;
using System;

public class PlayTimeManager : GfMonoBehaviour {

    /// <summary>
    /// This is 59 h 59 min 59 s in seconds, shown as 059:59.
    /// </summary>
    public const double PlayTimeMax = 215999;

    void Start()
	{
		DontDestroyOnLoad(this.gameObject);
	}

	void Update()
	{
        UpdatePlayTime();
	}

    public static void UpdatePlayTime()
    {
        GameSystem system = GameSystem.instance;
        if (system && system.isGameStart && !GameSystem.isSaveBusy)
        {
            //セーブデータの更新
            GameSystem.saveData.playTime += Time.deltaTime;
            if (GameSystem.saveData.playTime > PlayTimeMax )
            {
                GameSystem.saveData.playTime = PlayTimeMax;
            }
        }
    }

    public static String GetTimeString(double timeSce)
    {
        string str;

		TimeSpan span = new TimeSpan (0, 0, 0, (int)timeSce);

		TimeSpan span2 = new TimeSpan (0, 0, span.Minutes, 0);

		// Removing the minutes leaves hours plus under a minute, which the "000" format rounds
		// away; for example, 3725 s gives 001:02.
		str = (span - span2).TotalHours.ToString ("000") + ":" + span.Minutes.ToString ("00");

		return str;
    }
}
