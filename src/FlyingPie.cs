using UnityEngine;
using System.Collections;

public class FlyingPie : MonoBehaviour
{
	/// <summary>
	/// Flies to the target display in flyTime seconds, then is destroyed.
	/// </summary>
	public void StartFlying(Vector3 target, float flyTime)
	{
		StartCoroutine(Fly(target, flyTime));
	}

	IEnumerator Fly(Vector3 target, float flyTime)
	{
		Vector3 start = transform.position;
		for (float t = 0; t < flyTime; t += Time.deltaTime)
		{
			transform.position = Vector3.Lerp(start, target, t / flyTime);
			yield return null;
		}
		Destroy(gameObject);
	}
}
