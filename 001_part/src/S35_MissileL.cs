/*
 * A missile that adds nothing to S_MissileBase; all of its behavior comes from the base.
 */
using UnityEngine;

public class S35_MissileL : S_MissileBase {}
