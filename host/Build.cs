using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Small helpers the scene and prefab builders share: objects, boxes, labels, sprites and the
/// gaze buttons of the panels.
/// </summary>
public static class Build
{
	public const int LayerIgnoreRaycast = 2;
	public const int LayerUI = 5;
	public const int LayerPlayer = 8;
	public const int LayerWall = 9;
	public const int LayerAttack = 10;

	/// <summary>The eye's RaycastMask: walls and what can be hit or pressed.</summary>
	public const int RaycastMask = (1 << LayerWall) | (1 << LayerAttack);
	public const int WallMask = 1 << LayerWall;
	public const int UiMask = 1 << LayerUI;

	public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent);
		go.transform.localPosition = new Vector3(x, y, z);
		go.transform.localRotation = Quaternion.identity;
		return go;
	}

	public static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, int layer, string tag = null, bool trigger = false)
	{
		var box = go.AddComponent<BoxCollider>();
		box.center = center;
		box.size = size;
		box.isTrigger = trigger;
		go.layer = layer;
		if (tag != null) go.tag = tag;
		return box;
	}

	/// <summary>A wall tagged WallColl on the wall layer, centred at (x, y, z).</summary>
	public static GameObject Wall(string name, Transform parent, float x, float z, float sx, float sz)
	{
		GameObject w = Obj(name, parent, x, 0, z);
		Box(w, new Vector3(0, 1.5f, 0), new Vector3(sx, 3, sz), LayerWall, "WallColl");
		return w;
	}

	public static UILabel Label(Transform parent, string name, string text = "", string langId = null, float x = 0, float y = 0)
	{
		GameObject go = Obj(name, parent, x, y, 0);
		var label = go.AddComponent<UILabel>();
		label.text = text;
		if (langId != null) go.AddComponent<MnUI_LangProperty>().LangID = langId;
		return label;
	}

	public static UISprite Sprite(Transform parent, string name, float x = 0, float y = 0, bool active = true)
	{
		GameObject go = Obj(name, parent, x, y, 0);
		go.SetActive(active);
		return go.AddComponent<UISprite>();
	}

	public static void Call(UnityEvent e, Object target, string method) => e.AddPersistentCall(target, method);

	public static void Call(UnityEvent e, Object target, string method, object argument) => e.AddPersistentCall(target, method, argument);

	/// <summary>Where a button sits on a panel 2 m from the eye: rows 10 degrees down, columns 15 degrees right.</summary>
	public static Vector3 Slot(int row, int column) =>
		new Vector3(2f * Mathf.Tan(column * 15f * Mathf.PI / 180f), -2f * Mathf.Tan(row * 10f * Mathf.PI / 180f), 0);

	/// <summary>
	/// A gaze button of a panel: a collider on the UI layer, a background sprite and a label that
	/// take the button's colours, and BnUp calling the given method.
	/// </summary>
	public static MnUIButtonProperty Button(MnUIProperty panel, Transform parent, string name, Vector3 pos, string text, string langId,
		Object target, string method, object argument = null, bool hasArgument = false)
	{
		GameObject go = Obj(name, parent, pos.x, pos.y, pos.z);
		Box(go, Vector3.zero, new Vector3(0.5f, 0.25f, 0.05f), LayerUI);
		var bn = go.AddComponent<MnUIButtonProperty>();
		bn.IsUiNode = panel;
		UISprite bg = Sprite(go.transform, "BG");
		bn.LinkColorNode.Add(Colours(bg.gameObject));
		UILabel label = Label(go.transform, name, text, langId);
		bn.LinkColorNode.Add(Colours(label.gameObject));
		bn.LinkAniNode = go.AddComponent<Animation>();
		if (target != null)
		{
			if (hasArgument) Call(bn.BnUp, target, method, argument);
			else Call(bn.BnUp, target, method);
		}
		return bn;
	}

	public static MnUIColorProperty Colours(GameObject go)
	{
		var c = go.AddComponent<MnUIColorProperty>();
		c.ColorNone = Color.white;
		c.ColorEnter = new Color(1f, 1f, 0.5f, 1f);
		c.ColorSele = new Color(0.5f, 1f, 0.5f, 1f);
		c.ColorOn = new Color(1f, 0.6f, 0.2f, 1f);
		c.ColorLock = new Color(0.4f, 0.4f, 0.4f, 1f);
		return c;
	}

	/// <summary>A panel's control: OK presses the gazed or selected button, arrows move the selection.</summary>
	public static MnControlProperty PanelControl(GameObject go, MnUIProperty panel)
	{
		var con = go.AddComponent<MnControlProperty>();
		Call(con.OkDownEvent, panel, "DownSeleBn");
		Call(con.OkUpEvent, panel, "UpSeleBn");
		Call(con.UDownEvent, panel, "SeleU");
		Call(con.DDownEvent, panel, "SeleD");
		Call(con.LDownEvent, panel, "SeleL");
		Call(con.RDownEvent, panel, "SeleR");
		return con;
	}

	/// <summary>Links buttons in a column, top to bottom, for the arrow keys.</summary>
	public static void LinkColumn(params MnUIButtonProperty[] bns)
	{
		for (int i = 0; i + 1 < bns.Length; i++)
		{
			bns[i].LinkD = bns[i + 1];
			bns[i + 1].LinkU = bns[i];
		}
	}

	/// <summary>Links buttons in a row, left to right, for the arrow keys.</summary>
	public static void LinkRow(params MnUIButtonProperty[] bns)
	{
		for (int i = 0; i + 1 < bns.Length; i++)
		{
			bns[i].LinkR = bns[i + 1];
			bns[i + 1].LinkL = bns[i];
		}
	}
}
