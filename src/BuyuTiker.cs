using UnityEngine;

namespace Game
{
	/// <summary>
	/// Drives BuyuManager.Tick once per frame; without it, no prompts are spawned.
	/// </summary>
	public class BuyuTiker : MonoBehaviour
	{
		// Update is called once per frame
		void Update()
		{
			BuyuManager.Inst.Tick();
		}
	}
}
