using UnityEngine;

public class FlyingStar : FlyingPie
{
	public float flyTime = 1.5f;

	/// <summary>
	/// Flies to the star slot, then is destroyed.
	/// </summary>
	public void StartFlying(Vector3 target)
	{
		StartFlying(target, flyTime);
	}
}
