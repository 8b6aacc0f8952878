using UnityEngine;

namespace SolvaTia
{
	/// <summary>
	/// Receives the host app's messages (UnitySendMessage to the global object).
	/// </summary>
	public class MessageNative : MonoBehaviour
	{
		public delegate void OnShareResultHandler(bool complete);
		public OnShareResultHandler onShareResult;

		/// <summary>
		/// "1" when the share completed.
		/// </summary>
		public void OnShareResult(string result)
		{
			if(onShareResult != null)
			{
				onShareResult(result == "1");
			}
		}

		/// <summary>
		/// The answer to the pending platform action, e.g. the picked image's path.
		/// </summary>
		public void OnPlatformResult(string resultData)
		{
			PlatformHelper.OnPlatformResult(resultData);
		}
	}
}
