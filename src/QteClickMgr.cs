using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// Sends a touch of side 1 (S, the left area) or 2 (K, the right area) to the live prompt of that
    /// side that can take it, and its release to the hold that touch started.
    /// </summary>
    public class QteClickMgr
    {
        private static QteClickMgr inst;

        private List<QteMoveElementModel> models = new List<QteMoveElementModel>();
        private Dictionary<int, QteMoveElementModel> holding = new Dictionary<int, QteMoveElementModel>();

        public static QteClickMgr Inst
        {
            get
            {
                if (inst == null)
                {
                    inst = new QteClickMgr();
                }
                return inst;
            }
        }

        public void AddModel(QteMoveElementModel model)
        {
            if (!models.Contains(model))
            {
                models.Add(model);
            }
        }

        /// <summary>
        /// Hold elements are those of the hold tracks, types 3 (sky) and 4 (sea).
        /// </summary>
        public bool IsLine(BuyuElementTemp temp)
        {
            return temp.type == 3 || temp.type == 4;
        }

        /// <summary>
        /// The cat strikes; of the prompts in their window on that side, the furthest along takes
        /// the touch.
        /// </summary>
        public void TouchBegin(int pos)
        {
            if (pos == BuyuConst.Pos_sky)
            {
                BuyuManager.Inst.Rolemodel.PlayLeftAttack();
            }
            else
            {
                BuyuManager.Inst.Rolemodel.PlayRightAttack();
            }
            QteMoveElementModel target = null;
            foreach (QteMoveElementModel model in models)
            {
                if (model.UseFlag && model.eleTemp.clickPos == pos && model.CheckClick() && (target == null || model.timeCurve.t > target.timeCurve.t))
                {
                    target = model;
                }
            }
            if (target == null)
            {
                return;
            }
            if (IsLine(target.eleTemp))
            {
                holding[pos] = target;
            }
            target.OnTouchBegin();
        }

        public void TouchEnd(int pos)
        {
            QteMoveElementModel model;
            if (holding.TryGetValue(pos, out model))
            {
                holding.Remove(pos);
                model.OnTouchEnd();
            }
        }

        /// <summary>
        /// A hold that is over lets go of its touch.
        /// </summary>
        public void CompleteRemove(QteMoveElementModel model)
        {
            foreach (KeyValuePair<int, QteMoveElementModel> pair in new List<KeyValuePair<int, QteMoveElementModel>>(holding))
            {
                if (pair.Value == model)
                {
                    holding.Remove(pair.Key);
                }
            }
        }

        /// <summary>
        /// The hold on that side has ended: its release does nothing more.
        /// </summary>
        public void EndTouch(int pos)
        {
            holding.Remove(pos);
        }

        public void Clear()
        {
            models.Clear();
            holding.Clear();
        }
    }
}
