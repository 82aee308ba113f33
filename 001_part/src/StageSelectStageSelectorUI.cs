/*
 * Builds the stage-select map when the object wakes. For each of three stages it spawns an icon
 * under that stage's anchor, a connecting line, any earned medals and, if the stage is still
 * locked, a phantom lock. Save data and level layout decide which of these appear. Icons go into
 * the inherited selectable list in stage order, so the focus index reads back as a stage icon. The
 * selector rejects input while it is disabled, while a request is pending, or while the unlock
 * flag is set.
 */
using UnityEngine;

public class StageSelectStageSelectorUI :SelectorUI
{
	/// <summary>
	/// Set by SetUnlockRequest and cleared by ResetUnlockRequest; while it is true,
	/// CheckRejectRequest blocks new selector requests.
	/// </summary>
	private bool unlockRequest;

	public StageSelectStageSelectorUI()
	{
	}

	protected void Awake()
	{
		base.Awake();
		this.SetupSelectableObject();
	}

	private void SetupSelectableObject()
	{
		UnityEngine.Object stageRes = UnityEngine.Resources.Load("Prefabs/GUI/Worldmap/Map_strikepoint");
		UnityEngine.Object bossRes = UnityEngine.Resources.Load("Prefabs/GUI/Worldmap/Map_strikeBoss");
		UnityEngine.Object lastBossRes = UnityEngine.Resources.Load("Prefabs/GUI/Worldmap/Map_strikeLustBoss");
		UnityEngine.Object lockRes = UnityEngine.Resources.Load("Prefabs/GUI/Worldmap/Map_PhantomLock");
		UnityEngine.Object hostageMedalRes = UnityEngine.Resources.Load("Prefabs/GUI/Worldmap/Medal_hostage");
		UnityEngine.Object phantomMedalRes = UnityEngine.Resources.Load("Prefabs/GUI/Worldmap/Medal_phantom");
		UnityEngine.Object defLineRes = UnityEngine.Resources.Load("Prefabs/GUI/Worldmap/Map_line_def");
		// Holds one line prefab per zone, indexed by zone; with a length of 1, only Map_line_z1 is
		// loaded, for zone 0.
		UnityEngine.Object[] zoneLastLineRes = new UnityEngine.Object[1];
		for (int i = 0; i < zoneLastLineRes.Length; i++)
		{
			zoneLastLineRes[i] = UnityEngine.Resources.Load("Prefabs/GUI/Worldmap/Map_line_z" + (i + 1).ToString());
		}
		for (int j = 0; j < 3; j++)
		{
			bool isBossStage = LevelManager.GetIsBossStage(j);
			bool isLastZone = LevelManager.IsLastZone(j);
			StageSelectableObject stageSelectableObject = null;
			// The last zone swaps in the last-boss prefab, but CreateStageIcon still uses it only
			// when the stage is a boss stage.
			if (!isLastZone)
			{
				stageSelectableObject = this.CreateStageIcon(stageRes, bossRes, j, isBossStage);
			}
			else
			{
				stageSelectableObject = this.CreateStageIcon(stageRes, lastBossRes, j, isBossStage);
			}
			StageSelectStageSelectorUI.CreateStageLine(defLineRes, zoneLastLineRes, j, stageSelectableObject);
			this.CreateMedal(hostageMedalRes, phantomMedalRes, j, stageSelectableObject);
			// Lock icons appear only for stages whose phantom point is not yet unlocked in save
			// data.
			if (!GameSystem.saveData.stageSaveData[j].isUnLockPhantomPoint)
			{
				StageSelectStageSelectorUI.CreateLockIcon(lockRes, j, stageSelectableObject);
			}
		}
	}

	private void CreateMedal(UnityEngine.Object hostageMedalRes, UnityEngine.Object phantomPiontMedalRes, int stageIndex, StageSelectableObject stageSelectableObject)
	{
		// The prefabs are stored first because SetPhantomMedal and SetHostageMedal instantiate
		// from these fields.
		stageSelectableObject.hostageMedalRes = hostageMedalRes;
		stageSelectableObject.phantomPiontMedalRes = phantomPiontMedalRes;
		if (GameSystem.saveData.stageSaveData[stageIndex].isPhantomPointMedalGet)
		{
			stageSelectableObject.SetPhantomMedal();
		}
		if (GameSystem.saveData.stageSaveData[stageIndex].isHostageMedalGet)
		{
			stageSelectableObject.SetHostageMedal();
		}
	}

	private static void CreateLockIcon(UnityEngine.Object lockRes, int stageIndex, StageSelectableObject stageSelectableObject)
	{
		UnityEngine.GameObject gameObject = null;
		gameObject = (UnityEngine.Object.Instantiate(lockRes) as UnityEngine.GameObject);
		gameObject.transform.parent = stageSelectableObject.transform;
		gameObject.transform.localPosition = UnityEngine.Vector3.zero;
		gameObject.transform.localScale = UnityEngine.Vector3.one;
		// The threshold shown by the lock comes from this stage's entry in the global stage table,
		// not from save data.
		StageData.Data data = GameSystem.globalData.stageData[stageIndex];
		PhantomLock component = gameObject.GetComponent<PhantomLock>();
		component.SetLockPoint(data.lockPhantomPoint);
		stageSelectableObject.lockObject = component;
		stageSelectableObject.isLock = true;
	}

	private static void CreateStageLine(UnityEngine.Object defLineRes, UnityEngine.Object[] zoneLastLineRes, int stageIndex, StageSelectableObject stageSelectableObject)
	{
		int zoneIndex = 0;
		int stageInZoneIndex = 0;
		LevelManager.GetStageIDByStageIndex(stageIndex, ref zoneIndex, ref stageInZoneIndex);
		// The last stage of zone 1 gets no line at all.
		if (LevelManager.IsZoneLastStage(stageIndex) && zoneIndex == 1)
		{
			return;
		}
		UnityEngine.GameObject gameObject = null;
		// A zone's last stage uses the line prefab indexed by its zone; all other stages share the
		// default line.
		if (LevelManager.IsZoneLastStage(stageIndex))
		{
			gameObject = (UnityEngine.Object.Instantiate(zoneLastLineRes[zoneIndex]) as UnityEngine.GameObject);
		}
		else
		{
			gameObject = (UnityEngine.Object.Instantiate(defLineRes) as UnityEngine.GameObject);
		}
		// The line is parented to the icon's anchor, which makes it a sibling of the icon rather
		// than its child.
		gameObject.transform.parent = stageSelectableObject.transform.parent;
		gameObject.transform.localPosition = UnityEngine.Vector3.zero;
		gameObject.transform.localScale = UnityEngine.Vector3.one;
		stageSelectableObject.lineObject = gameObject;
		// Uncleared stages start with the line off; cleared ones show it on.
		stageSelectableObject.SetLineHide(!GameSystem.saveData.stageSaveData[stageIndex].isClear);
	}

	private StageSelectableObject CreateStageIcon(UnityEngine.Object res, UnityEngine.Object bossRes, int stageIndex, bool isBoss)
	{
		// Anchors are named by a two-digit stage index; for example, stage 2 looks up
		// strikepoint02.
		UnityEngine.Transform transform = base.transform.FindChild("strikepoint" + stageIndex.ToString("00"));
		UnityEngine.GameObject gameObject = null;
		if (!isBoss)
		{
			gameObject = (UnityEngine.Object.Instantiate(res) as UnityEngine.GameObject);
		}
		else
		{
			gameObject = (UnityEngine.Object.Instantiate(bossRes) as UnityEngine.GameObject);
		}
		StageSelectableObject component = gameObject.GetComponent<StageSelectableObject>();
		// Entries are appended in call order, which is stage order, so
		// CurrentStageSelectableObject can find a stage by focus index.
		this.selectableObjectList.Add(component);
		gameObject.transform.parent = transform;
		gameObject.transform.localPosition = UnityEngine.Vector3.zero;
		gameObject.transform.localScale = UnityEngine.Vector3.one;
		return component;
	}

	public override void OnEnableUI()
	{
	}

	private void SetupCursorAnime()
	{
		this.cursorObject.idleAnimeName = "cursor_s_idle";
		this.cursorObject.decideAnimeName = "cursor_s_sel";
		this.cursorObject.decideAnimeEndName = "cursor_s_to_m";
		// SetIdle runs after the names change, so the new idle animation is the one that plays.
		this.cursorObject.SetIdle();
	}

	private void SetUnlockRequest(StageSelectableObject selectableObject)
	{
		// A null or destroyed object leaves the flag unchanged.
		if (selectableObject)
		{
			this.unlockRequest = true;
		}
	}

	private void ResetUnlockRequest()
	{
		this.unlockRequest = false;
	}

	protected void Update()
	{
		base.Update();
	}

	protected override bool CheckRejectRequest()
	{
		return !this.isEnabled || this.request != SelectorUI.Request.None || this.unlockRequest;
	}

	public override void OnDisableUI()
	{
	}

	public StageSelectableObject CurrentStageSelectableObject()
	{
		// Returns null if the focused entry is not a StageSelectableObject.
		return this[this.focusIndex] as StageSelectableObject;
	}

	private enum UnlockSeq
	{
		Init,
		/// <summary>
		/// The explicit zero gives PlayAnime the same value as Init, so WaitAnime is 1 and None is
		/// 2.
		/// </summary>
		PlayAnime = 0,
		WaitAnime,
		None
	}
}
