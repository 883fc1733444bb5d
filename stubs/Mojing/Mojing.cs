// Stand-in for the Mojing headset SDK: the viewer (glasses) list with a field of view each, the
// current glasses key, tracker reset and the head pose, whose orientation the host sets. No device
// is read.
using System.Collections.Generic;
using UnityEngine;

public static class MojingSDK
{
	public static string cur_GlassKey = "VK0";

	/// <summary>Recentres the tracker: the head pose faces straight ahead again.</summary>
	public static void Unity_ResetTracker()
	{
		Mojing.SDK.headPose.Orientation = Quaternion.identity;
	}

	/// <summary>The vertical field of view of the glasses whose key the SDK holds.</summary>
	public static float Unity_GetGlassesFOV()
	{
		int i = Mojing.glassesKeyList.IndexOf(Mojing.SDK.GlassesKey);
		return Mojing.glassesFOVList[i < 0 ? 0 : i];
	}
}

public class Mojing
{
	public static List<string> glassesNameList = new List<string> { "Viewer A", "Viewer B", "Viewer C", "Viewer D", "Viewer E" };
	public static List<string> glassesKeyList = new List<string> { "VK0", "VK1", "VK2", "VK3", "VK4" };
	internal static readonly List<float> glassesFOVList = new List<float> { 46f, 98f, 88f, 96f, 72f };

	public static readonly MojingDevice SDK = new MojingDevice();

	public class MojingDevice
	{
		public string GlassesKey { get; set; } = "VK0";

		/// <summary>Never null; the host sets its orientation.</summary>
		public readonly HeadPose headPose = new HeadPose();
	}

	public class HeadPose
	{
		public Quaternion Orientation = Quaternion.identity;
	}
}
