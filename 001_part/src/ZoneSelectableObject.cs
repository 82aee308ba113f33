/*
 * Locks a zone button when the saved selectable-zone count is not above its ID, and can later
 * unlock it with an animation.
 */
using UnityEngine;

public class ZoneSelectableObject :SelectableObject
{
	[SerializeField]
	private int _zoneID;

	public int zoneID
	{
		get
		{
			return this._zoneID;
		}
		set
		{
			this._zoneID = value;
		}
	}

	private void Start()
	{
		this.disableSelect = (this.isLock = (GameSystem.saveData.selectableZoneNum <= this.zoneID));
	}

	protected void Update()
	{
		base.Update();
	}

	public void CheckAndUnlockZone()
	{
		if (this.isLock)
		{
			bool wasLocked = this.isLock;
			this.disableSelect = (this.isLock = (GameSystem.saveData.selectableZoneNum <= this.zoneID));
			// Only a change from locked to unlocked plays zone_unlock; unlocked zones are never
			// rechecked.
			if (wasLocked != this.isLock)
			{
				base.GetComponent<UnityEngine.Animator>().Play("zone_unlock");
			}
		}
	}
}
