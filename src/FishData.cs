/*
 * Serializable state for one fish. CreateByTemp copies identity and stats from a FishTemp, picks a
 * random scale and a new uuid. The Temp property reloads the template by id on first use.
 */
using System;
namespace Game
{
    [Serializable]
    public class FishData
    {
        public string name;
        public int id;
        public int baitFishID;
        public int fishType;
        public int scaleZoom;
        public int wave;
        public int maxWave;
        public string uuid;
        public string model;
        public int money;
        public int fishingGold;
        public int maxFreshness;
        public int freshness;
        public int attack;
        public int sellMoney;

        public bool isLife = true;

        public bool isFreshNess = true;

        /// <summary>
        /// Not serialized, and CreateByTemp doesn't store it, so the Temp getter fetches it from
        /// FishConfig by id.
        /// </summary>
        [NonSerialized]
        FishTemp temp;

        public void CreateByTemp(FishTemp temp)
        {
            this.isLife = true;
            this.id = temp.id;
            // Picked by RandomUtil between scale[0] and scale[1]; Start in FishBuyuModel passes it
            // to SetModelScale.
            this.scaleZoom = RandomUtil.Random(temp.scale[0], temp.scale[1]);
            this.uuid = Util.GetUniqueId();
            this.model = temp.model;
            this.attack = temp.attack;
            this.name = temp.name;
        }

        public FishTemp Temp
        {
            get
            {
                if (this.temp == null)
                {
                    this.temp = AppMain.Inst.ConfigMgr.FishConfig.Get(this.id);
                }
                return this.temp;
            }
        }
    }
}
