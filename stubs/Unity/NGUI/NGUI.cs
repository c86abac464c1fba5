// Stand-in for NGUI: plain components with only the members that the game calls. Nothing is drawn; widgets keep
// their text, sprite and colour for the example's `show` to print.
using System.Collections.Generic;
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;
}

public class UISprite : MonoBehaviour
{
	public string spriteName = "";
	public Color color = Color.white;
	public void CalculateBounds() { }
}

public class UIButton : MonoBehaviour
{
	public string normalSprite = "";
}

public class UISlider : MonoBehaviour
{
	public float value;
	public void ForceUpdate() { }
}

public class UIPanel : MonoBehaviour { }

public class UIRoot : MonoBehaviour
{
	public enum Scaling { PixelPerfect, FixedSize }
	public Scaling scalingStyle = Scaling.PixelPerfect;
	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;
}

public class UICamera : MonoBehaviour
{
	/// <summary>The object that gets the touches that hit no widget.</summary>
	public static GameObject fallThrough;
}

/// <summary>Lays its children out in a column, cellHeight apart.</summary>
public class UIGrid : MonoBehaviour
{
	public float cellHeight = 80f;
	public void Reposition()
	{
		for (int i = 0; i < transform.childCount; i++)
			transform.GetChild(i).localPosition = new Vector3(0f, -i * cellHeight, 0f);
	}
}

public abstract class UITweener : MonoBehaviour
{
	public float duration = 0.3f;
	float factor;
	bool forward = true;

	public void Play(bool playForward) { forward = playForward; enabled = true; }
	public void PlayForward() { Play(true); }
	public void ResetToBeginning() { factor = forward ? 0f : 1f; Apply(factor); }

	void Update()
	{
		factor = Mathf.Clamp01(factor + (forward ? 1f : -1f) * Time.deltaTime / duration);
		Apply(factor);
		if (factor == (forward ? 1f : 0f)) enabled = false;
	}

	protected abstract void Apply(float f);
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;
	protected override void Apply(float f) { transform.localPosition = Vector3.Lerp(from, to, f); }
}

public static class NGUITools
{
	public static void SetActive(GameObject go, bool state) { if (go != null) go.SetActive(state); }
	public static bool GetActive(GameObject go) { return go != null && go.activeInHierarchy; }
	/// <summary>Both ends are included.</summary>
	public static int RandomRange(int min, int max) { return min >= max ? min : Random.Range(min, max + 1); }
}

// NGUI's example inventory, as EquipItems uses it.
public class InvBaseItem
{
	public int id16;
	public string name;
	public int minItemLevel = 1;
	public int maxItemLevel = 50;
}

public class InvGameItem
{
	public enum Quality { Broken, Cursed, Damaged, Worn, Sturdy, Polished, Improved, Crafted, Superior, Enchanted, Epic, Legendary }
	public Quality quality = Quality.Sturdy;
	public int itemLevel = 1;
	public readonly int baseItemID;
	public readonly InvBaseItem baseItem;
	public InvGameItem(int id, InvBaseItem bi) { baseItemID = id; baseItem = bi; }
}

public class InvDatabase : MonoBehaviour
{
	public List<InvBaseItem> items = new List<InvBaseItem>();

	/// <summary>Searches the items of every InvDatabase in the scene.</summary>
	public static InvBaseItem FindByID(int id)
	{
		foreach (InvDatabase db in Engine.FindAll<InvDatabase>())
			foreach (InvBaseItem item in db.items)
				if (item.id16 == id) return item;
		return null;
	}
}

public class InvEquipment : MonoBehaviour
{
	public List<InvGameItem> equipped = new List<InvGameItem>();
	public InvGameItem Equip(InvGameItem item) { equipped.Add(item); return item; }
}
