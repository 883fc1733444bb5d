// Stand-in for the Umeng analytics SDK: records that analytics were started; nothing is sent.
namespace Umeng
{
	public static class Analytics
	{
		internal static string StartedChannel;

		public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
		{
			StartedChannel = channelId;
		}
	}
}
