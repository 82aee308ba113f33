/*
 * Each frame, sets this object's x to CameraInTower's x and keeps its own y and z; with no object
 * assigned it does not move.
 */
using UnityEngine;
using System;

[Serializable]
public partial class ptt_x_move : MonoBehaviour
{
	public GameObject CameraInTower;
	public ptt_x_move()
	{
	}
	public new void Start()
	{
	}
	public new void Update()
	{
		if (CameraInTower)
		{
			Vector3 position = transform.position;
			position.x = CameraInTower.transform.position.x;
			transform.position = position;
		}
	}
	public new void Main()
	{
	}
}
