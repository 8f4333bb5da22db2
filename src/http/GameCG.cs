/*
 * Declares static parameterless methods Test and Other under namespace http.
 */
namespace http
{
	public class GameCG
	{
		public static void Test ()
		{
			
		}

        public static void Other()
        {
			
		}
	}
}
