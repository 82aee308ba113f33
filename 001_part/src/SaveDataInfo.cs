/*
 * Exposes the save-data version as a compile-time constant, copied into each caller at build.
 */
using UnityEngine;

public class SaveDataInfo
{
	public const int SaveDataVersion = 1234;
}
