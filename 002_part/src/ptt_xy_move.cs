/*
 * Keeps this object at the x and y offset from CameraInTower that Start measured, so it follows
 * that object on both axes while z stays fixed.
 */
using UnityEngine;
using System;

[Serializable]
public partial class ptt_xy_move : MonoBehaviour
{
	public GameObject CameraInTower;
	public float DifferenceX;
	public float DifferenceY;
	public ptt_xy_move()
	{
	}
	public new void Start()
	{
		if (CameraInTower)
		{
			DifferenceX = CameraInTower.transform.position.x - transform.position.x;
			DifferenceY = CameraInTower.transform.position.y - transform.position.y;
		}
	}
	public new void Update()
	{
		if (CameraInTower)
		{
			Vector3 position = transform.position;
			// Example: camera x 10 and object x 4 at Start give DifferenceX 6, so camera x 15 puts
			// this object at x 9.
			position.x = CameraInTower.transform.position.x - DifferenceX;
			transform.position = position;
			Vector3 position2 = transform.position;
			position2.y = CameraInTower.transform.position.y - DifferenceY;
			transform.position = position2;
		}
	}
	public new void Main()
	{
	}
}
