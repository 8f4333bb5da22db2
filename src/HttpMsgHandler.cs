/*
 * Registers onRecv_11001 for event 11001 on the short-keyed GEventCenter.
 */
using http;

namespace Game
{
	public class HttpMsgHandler
	{
		public static void InitMsgHandler ()
		{
			GEventCenter<short>.Inst.AddEventListener (11001, onRecv_11001);
		}

		public static void onRecv_11001 (GEvent msg)
		{
		}
	}
}
