/*
 * Holds a ship's stats copied from its template, plus a current HP. The HP setter clamps the
 * value, marks the ship dead at zero and broadcasts an UpdateShipHp event.
 */
using Common;
using DG.Tweening;
using UnityEngine;
using Spine.Unity;
using UnityEngine.Events;
using Spine;
using System;

namespace Game
{
    /// <summary>
    /// 船的数据结构
    /// </summary>
    [Serializable]
    public class ShipData
    {
        //id
        public int id;
        public int maxHp;
        private int curHp;
        public int attackFishing;
        public int attackShipping;
        public int attackStun;
        //临时对象
        [NonSerialized]
        private ShipTemp temp;

        public bool IsLife = true;

        public ShipData()
        {

        }

        /// <summary>
        /// Builds and returns a new instance from t and leaves the instance it is called on
        /// unchanged. HP starts full at the template's health.
        /// </summary>
        public ShipData CreateByTemp(ShipTemp t)
        {
            ShipData data = new ShipData();
            data.id = t.id;
            data.temp = t;
            data.maxHp = t.health;
            data.curHp = data.maxHp;
            data.attackFishing = t.attackFishing;
            data.attackShipping = t.attackShipping;
            data.attackStun = t.attackStun;
            return data;
        }

        public ShipTemp Temp
        {

            get
            {
                // temp is not serialized, so after loading it is fetched once from ShipConfig by
                // id.
                if (temp == null)
                {
                    temp = AppMain.Inst.ConfigMgr.ShipConfig.Get(id);
                }
                return temp;
            }
        }
        //目前血量
        public int CurHp
        {
            get { return curHp; }
            set
            {
                // Example with maxHp 100: setting 130 stores 100, and setting -5 stores 0 and sets
                // IsLife false. The setter never sets IsLife back to true, and it sends the event
                // on every set, even when the value is unchanged.
                if (value >= maxHp)
                {
                    value = maxHp;
                }
                if (value <= 0)
                {
                    value = 0;
                    IsLife = false;
                }
                curHp = value;
                //抛出血量变化事件
                GEventCenter<string>.Inst.DispatchEvent("UpdateShipHp", null);
            }
        }

        public int HpStaus
        {
            // The percentage is rounded up. For example, curHp 37 and maxHp 120 gives 31.
            get { return Mathf.CeilToInt(curHp * 100f / maxHp); }
        }
    }
}
