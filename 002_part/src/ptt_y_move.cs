/*
 * Makes this object follow CameraInTower vertically, keeping the y gap measured in Start; x and z
 * are never changed.
 */
using UnityEngine;
using System;

[Serializable]
public partial class ptt_y_move : MonoBehaviour
{
	public GameObject CameraInTower;
	public float Difference;
	public ptt_y_move()
	{
	}
	public new void Start()
	{
		// If CameraInTower is assigned only after Start, Difference keeps its serialized value.
		if (CameraInTower)
			Difference = CameraInTower.transform.position.y - transform.position.y;
	}
	public new void Update()
	{
		if (CameraInTower)
		{
			Vector3 position = transform.position;
			position.y = CameraInTower.transform.position.y - Difference;
			transform.position = position;
		}
	}
	public new void Main()
	{
	}
}
