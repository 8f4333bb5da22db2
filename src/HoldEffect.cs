/*
 * Pooled particle effect with no self-release. Play starts every child particle system and marks
 * the effect in use. Stop halts them all, parks the object far away and frees it for reuse.
 */
using UnityEngine;

namespace Game
{
	public class HoldEffect : MonoBehaviour
	{
		private ParticleSystem[] effect;//one effect may have some paricle;
		private static Vector3 cacheVec = new Vector3(-10000,0,0);
		public bool UseFlag;

		public int EffectType;

		void Awake()
		{//get Particle list
			effect = this.gameObject.GetComponentsInChildren<ParticleSystem>();
		}

		public void Play(float t = 3)
		{
			UseFlag = true;
			foreach(ParticleSystem particle in effect)
			{
				particle.Play();
			}
		}

		public void Stop()
		{
			foreach(ParticleSystem particle in effect)
			{
				particle.Stop();
			}
			this.transform.position = cacheVec;
			UseFlag = false;
		}
	}
}
