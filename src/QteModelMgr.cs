/*
 * Keeps a round's prompt elements for reuse. GetModel takes a free element from the pool of its
 * element id, or builds a new one, sets its data and registers it with QteClickMgr so touches can
 * reach it. Move data is built once for each element type and then shared by every caller. Dispose
 * disposes every pooled element and clears the pools, the move data, the combo effect reference
 * and QteClickMgr, so the next round starts with new objects.
 */
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Pools the round's prompt elements by element id and their move data by element type. The
    /// project has no prefabs, so an element is built here with the components its scripts use.
    /// </summary>
    public static class QteModelMgr
    {
        private static Dictionary<int, List<QteMoveElementModel>> pools = new Dictionary<int, List<QteMoveElementModel>>();
        private static Dictionary<int, MoveData> moveDatas = new Dictionary<int, MoveData>();
        private static GameObject comboEffect;

        public static void Init(List<int> ids)
        {
            foreach (int id in ids)
            {
                if (!pools.ContainsKey(id))
                {
                    pools[id] = new List<QteMoveElementModel>();
                }
            }
        }

        /// <summary>
        /// Sets a free element of the id going (a new one when all are in play) and hands it to
        /// QteClickMgr.
        /// </summary>
        public static QteMoveElementModel GetModel(BuyuElementTemp temp, float stime, float timediff, int holdTime)
        {
            List<QteMoveElementModel> pool;
            if (!pools.TryGetValue(temp.id, out pool))
            {
                pool = new List<QteMoveElementModel>();
                pools[temp.id] = pool;
            }
            // An element is free when its UseFlag is off; when every element of this id is in use,
            // the pool grows by one, so its size follows the most elements of that id in play at
            // once.
            QteMoveElementModel model = pool.Find(m => !m.UseFlag);
            if (model == null)
            {
                model = createElement(temp);
                pool.Add(model);
            }
            model.SetData(temp, stime, timediff, holdTime);
            // AddModel skips an element it already lists, so a reused element is registered once.
            QteClickMgr.Inst.AddModel(model);
            return model;
        }

        private static QteMoveElementModel createElement(BuyuElementTemp temp)
        {
            GameObject go = new GameObject("qte_" + temp.id);
            string asset = ResUtil.GetBuyuQteMoveElementAssetPath(temp.modelName);
            // Hold elements get skeleton children named StarGo and EndGo, a sprite child named Bar
            // and the two line sprites; only tap elements load the model asset into their own
            // skeleton.
            if (QteClickMgr.Inst.IsLine(temp))
            {
                new GameObject("StarGo").AddComponent<SkeletonAnimation>().transform.SetParent(go.transform);
                new GameObject("EndGo").AddComponent<SkeletonAnimation>().transform.SetParent(go.transform);
                new GameObject("Bar").AddComponent<SpriteRenderer>().transform.SetParent(go.transform);
                LineQteModel line = go.AddComponent<LineQteModel>();
                line.sprites = new Sprite[] { Resources.Load<Sprite>("Image/Qte/line_0"), Resources.Load<Sprite>("Image/Qte/line_1") };
            }
            else
            {
                SkeletonAnimation anim = go.AddComponent<SkeletonAnimation>();
                SpineUtil.ChangeDataAsset(anim, asset);
                anim.Initialize(true);
                go.AddComponent<PointQteModel>();
            }
            return go.AddComponent<QteMoveElementModel>();
        }

        public static MoveData GetMoveDataByType(int type)
        {
            MoveData data;
            if (!moveDatas.TryGetValue(type, out data))
            {
                data = MoveData.CreateByTempid(type);
                moveDatas[type] = data;
            }
            return data;
        }

        public static void Dispose()
        {
            foreach (List<QteMoveElementModel> pool in pools.Values)
            {
                foreach (QteMoveElementModel model in pool)
                {
                    model.Dispose();
                }
            }
            pools.Clear();
            moveDatas.Clear();
            // With the reference cleared, the next ShowComboEffect creates a new effect under the
            // new round's scene.
            comboEffect = null;
            QteClickMgr.Inst.Clear();
        }

        /// <summary>
        /// Shows the combo effect: made once a round, shown again after it has hidden itself.
        /// </summary>
        public static void ShowComboEffect()
        {
            if (comboEffect == null)
            {
                comboEffect = AppMain.Inst.ModelMgr.CreateComboEffect();
                comboEffect.transform.SetParent(BuyuManager.Inst.scene.transform);
            }
            else
            {
                comboEffect.SetActive(true);
            }
        }
    }
}
