/*
 * Pooled particle effect. Play starts every child particle system and marks the effect in use.
 * Update polls until all systems have stopped, then parks the object far away and frees it for
 * reuse.
 */
using UnityEngine;

namespace Game
{
	public class HitEffect : MonoBehaviour
	{
		private ParticleSystem[] effect;//one effect may have some paricle;
		private static Vector3 cacheVec = new Vector3(-10000,0,0);
		private bool allStoped;
		public bool UseFlag;

		public int EffectType;
		void Awake()
		{//get Particle list
			effect = this.gameObject.GetComponentsInChildren<ParticleSystem>();
		}

		public void Play()
		{
			UseFlag = true;
			allStoped = false;
			foreach(ParticleSystem particle in effect)
			{
				particle.Play();
			}
		}

		// Update is called once per frame
		void Update()
		{
			if (allStoped)
			{
				return;
			}
			// If there are no child systems, the effect counts as stopped on the first frame.
			allStoped = true;
			foreach(ParticleSystem particle in effect)
			{
				if (!particle.isStopped)
				{
					allStoped = false;
				}
			}
			if (allStoped)
			{
				playOver();
			}
		}

        public void playOver()
        {
            this.transform.position = cacheVec;
			UseFlag = false;
        }
	}
}
