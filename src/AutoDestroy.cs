using UnityEngine;

public class AutoDestroy : MonoBehaviour
{
	/// <summary>
	/// Seconds until the object is destroyed; -1 keeps it.
	/// </summary>
	public float autoDestroyAfter = 1.5f;

	void Start()
	{
		if (autoDestroyAfter >= 0)
		{
			Destroy(gameObject, autoDestroyAfter);
		}
	}
}
