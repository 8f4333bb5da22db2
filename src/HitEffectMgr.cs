/*
 * Pools hit and hold particle effects for one round, keyed by an integer type that picks the
 * prefab path. Each getter returns the first idle pooled effect of the requested type. When none
 * is idle, it creates a new one parented to the round's scene, so the pool only grows. Init
 * pre-creates one type 99 hit effect and hold effects of types 1 and 3, and Dispose destroys the
 * pooled hit effects.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Game
{
	public class HitEffectMgr
	{
		public static float EffectZIndex = -40;
		const string goodPath = "Effect/HitEffect/Prefab/EX_hit_Good1";
		const string bai_up_Path = "Effect/HitEffect/Prefab/EX_BaiTian_HitUp";
		const string bai_down_Path = "Effect/HitEffect/Prefab/EX_BaiTian_HitDown";
		const string ye_up_Path = "Effect/HitEffect/Prefab/EX_YeWan_HitUp";
		const string ye_down_Path = "Effect/HitEffect/Prefab/EX_YeWan_HitDown";
		const string bai_hold = "Effect/HitEffect/Prefab/EX_BaiTian_HoldLoop";
		const string ye_hold = "Effect/HitEffect/Prefab/EX_YeWan_HoldLoop";
		const string holdEnd = "Effect/HitEffect/Prefab/EX_HoldEnd";


		const string endshowHit = "Effect/HitEffect/Prefab/FishHitEffect";
		
		private List<HitEffect> hitEffectList;
		List<HoldEffect> holdEffectList;

		const int goodType = 0;

		const int bai_down_Type = 1;
		const int bai_up_Type = 2;
		const int ye_down_Type = 3;
		const int ye_up_Type = 4;
		public HitEffectMgr()
		{
			Init();
		}

		public void Init()
		{
			hitEffectList = new List<HitEffect>();
			holdEffectList = new List<HoldEffect>();
			createEffect(99);
			createHoldEffect(1);
			createHoldEffect(3);
		}

		public HoldEffect GetHoldEffect()
		{
			// The type is 1 on every call, so only type 1 hold effects are reused or created here.
			int type = 1;
			if (type == 2)
			{
				type = 1;
			}
			foreach(HoldEffect holdEffect in holdEffectList)
			{
				if (!holdEffect.UseFlag && holdEffect.EffectType == type)
				{
					return holdEffect;
				}
			}
			return createHoldEffect(type);
		}

		public HitEffect GetLineHitEffect()
		{
			int type = 99;
			foreach(HitEffect hitEffect in hitEffectList)
			{
				if (!hitEffect.UseFlag && hitEffect.EffectType == type)
				{
					return hitEffect;
				}
			}
			return createEffect(type);
		}

		public HitEffect GetHitEffect(int pos,int level)
		{
			// 1 bai down good
			// 2 bai good up
			// 3 ye good down
			// 4 ye good up
			int type = bai_down_Type;
			if (type == bai_up_Type)
			{
				type = bai_down_Type;
			}
			// The key is (type * 10 + pos) * level with type fixed at 1. For example, pos 2 at
			// level 1 gives 12, pos 1 at level 3 gives 33, and level 0 gives 0, the good effect.
			int keyType = (type * 10 + pos) * level;
			return GetEffectByType(keyType);
		}

		public HitEffect GetEffectByType(int type)
		{
			foreach(HitEffect hitEffect in hitEffectList)
			{
				if (!hitEffect.UseFlag && hitEffect.EffectType == type)
				{
					return hitEffect;
				}
			}
			return createEffect(type);
		}

		public HitEffect GetEndShowEffect()
		{
			// Key 199 selects the end-show prefab.
			return GetEffectByType(199);
		}

		private HoldEffect createHoldEffect(int type)
		{
			string path = string.Empty;
			switch (type)
			{
				case 1:
					path = bai_hold;
				break;
				case 3:
					path = ye_hold;
				break;
				default:
				break;
			}
			HoldEffect newEffect = AppMain.Inst.ModelMgr.CreateHitEffect(path).GetComponent<HoldEffect>();
			newEffect.transform.SetParent(BuyuManager.Inst.scene.transform);
			holdEffectList.Add(newEffect);
			newEffect.EffectType = type;
			return newEffect;
		}

		/// <summary>
		/// Types without a case, such as 22 from pos 1 at level 2, fall back to the good prefab.
		/// </summary>
		private HitEffect createEffect(int type)
		{
			string path = string.Empty;
			switch (type)
			{
				case goodType:
					path = goodPath;
				break;
				case 11:
					path = bai_up_Path;
				break;
				case 12:
					path = bai_down_Path;
				break;
				case 13:
					path = bai_down_Path;
				break;
				case 31:
					path = ye_up_Path;
				break;
				case 32:
					path = ye_down_Path;
				break;
				case 33:
					path = ye_down_Path;
				break;
				case 99:
					path = holdEnd;
				break;
				case 199:
					path = endshowHit;
				break;
				default:
					path = goodPath;
				break;
			}
			HitEffect newEffect = AppMain.Inst.ModelMgr.CreateHitEffect(path).GetComponent<HitEffect>();
			newEffect.transform.SetParent(BuyuManager.Inst.scene.transform);
			hitEffectList.Add(newEffect);
			// The type is stored on the effect so later lookups can match it when it is idle.
			newEffect.EffectType = type;
			return newEffect;
		}

		public void Dispose()
		{
			if (hitEffectList == null)
			{
				return;
			}
			foreach(HitEffect hitEffect in hitEffectList)
			{
				Object.Destroy(hitEffect.gameObject);
			}
			hitEffectList.Clear();
			hitEffectList = null;
		}
	}
}
