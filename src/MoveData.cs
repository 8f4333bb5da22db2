/*
 * Builds an element's path and timing from an ElementTrackTemp row: start, centre and end points
 * plus curve times parsed from strings, then rescaled around CheckT by the game speed.
 * QteMoveElementModel and LineQteModel compare the curve's t against these.
 */
using System.Globalization;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// 元素移动数据
    /// </summary>
    public class MoveData
    {
        public int id;
        public Vector3 Sv;
        public Vector3 Ev;
        public Vector3 Cv;
        public float MaxT;
        public float MinT;
        public float CheckT;
        public float CheckRate;
        public float WarningT;

        /// <summary>
        /// 绑定对应的数据。
        /// </summary>
        /// <returns>The by tempid.</returns>
        /// <param name="id">identifier.</param>
        public static MoveData CreateByTempid(int id)
        {
            ElementTrackTemp elTemp = AppMain.Inst.ConfigMgr.ElementTrackConfig.Get(id);
            MoveData data = new MoveData();
            data.id = id;
            data.Sv = new Vector3(elTemp.startPos[0], elTemp.startPos[1], elTemp.startPos[2]);
            data.Ev = new Vector3(elTemp.endPos[0], elTemp.endPos[1], elTemp.endPos[2]);
            data.Cv = new Vector3(elTemp.centerPos[0], elTemp.centerPos[1], elTemp.centerPos[2]);
            // These config values are strings with a dot as the decimal separator, whatever the
            // device's culture. float.Parse throws on empty or malformed text.
            data.MaxT = float.Parse(elTemp.goodEnd, CultureInfo.InvariantCulture);
            data.MinT = float.Parse(elTemp.goodStart, CultureInfo.InvariantCulture);
            data.CheckT = float.Parse(elTemp.hitTime, CultureInfo.InvariantCulture);
            data.CheckRate = float.Parse(elTemp.perfectRate, CultureInfo.InvariantCulture);
            data.WarningT = float.Parse(elTemp.warningTime, CultureInfo.InvariantCulture);
            // Uses the game speed at creation; a later speed change does not touch existing data.
            formatTime(data, BuyuManager.Inst.gameSpeed);
            return data;
        }

        /// <summary>
        /// Stretches each bound's distance from CheckT by speed while CheckT stays fixed: CheckT
        /// 0.5, MinT 0.45, MaxT 0.55 at speed 2 become 0.4 and 0.6, and CheckRate 0.02 becomes
        /// 0.04.
        /// </summary>
        private static void formatTime(MoveData data, float speed)
        {
            data.CheckRate *= speed;
            data.MaxT = (data.MaxT - data.CheckT) * speed + data.CheckT;
            data.MinT = data.CheckT - (data.CheckT - data.MinT) * speed;
            data.WarningT = data.CheckT - (data.CheckT - data.WarningT) * speed;
        }
    }
}
