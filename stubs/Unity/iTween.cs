// Stand-in for the iTween plug-in: MoveTo moves an object to "position" over "time" seconds with the named ease.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	Vector3 from, to;
	float time = 1f, elapsed;
	string ease = "linear";

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		foreach (iTween old in target.GetComponents<iTween>()) Destroy(old);
		iTween t = target.AddComponent<iTween>();
		t.from = target.transform.position;
		t.to = (Vector3)args["position"];
		if (args.ContainsKey("time")) t.time = System.Convert.ToSingle(args["time"]);
		if (args.ContainsKey("easeType")) t.ease = (string)args["easeType"];
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		float f = time <= 0f ? 1f : Mathf.Clamp01(elapsed / time);
		// Only easeOutQuad is shaped; every other ease name moves linearly here, unlike iTween.
		if (ease == "easeOutQuad") f = 1f - (1f - f) * (1f - f);
		transform.position = Vector3.Lerp(from, to, f);
		if (elapsed >= time) Destroy(this);
	}
}
