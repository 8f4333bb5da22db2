/*
 * Registers onRecv_1001 for event 1001 on the short-keyed GEventCenter.
 */
namespace Game
{
	public class TcpMsgHandler
	{
		public static void InitMsgHandler ()
		{
			GEventCenter<short>.Inst.AddEventListener (1001, onRecv_1001);
		}

		public static void onRecv_1001 (GEvent msg)
		{
		}
	}
}
