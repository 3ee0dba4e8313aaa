// Stand-in for the iTween tween library: PunchScale and Hash only. A punch grows the object's
// scale by the given amount and brings it back over the given time, after the given delay.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	public static void PunchScale(GameObject target, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.StartCoroutine(tween.Punch(args));
	}

	static float Get(Hashtable args, string key, float fallback)
	{
		return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : fallback;
	}

	IEnumerator Punch(Hashtable args)
	{
		yield return new WaitForSeconds(Get(args, "delay", 0f));
		float time = Get(args, "time", 1f);
		Vector3 start = transform.localScale;
		Vector3 amount = new Vector3(Get(args, "x", 0f), Get(args, "y", 0f), Get(args, "z", 0f));
		for (float t = 0; t < time; t += Time.deltaTime)
		{
			transform.localScale = start + amount * (float)Math.Sin(Math.PI * t / time);
			yield return null;
		}
		transform.localScale = start;
		Destroy(this);
	}
}
