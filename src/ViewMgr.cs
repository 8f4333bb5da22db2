using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// The live panels by PanelName: each is created on first use and returned until disposed.
    /// </summary>
    public class ViewMgr
    {
        private Dictionary<string, BasePanel> views = new Dictionary<string, BasePanel>();

        public T GetView<T>(string name) where T : BasePanel, new()
        {
            BasePanel view;
            if (views.TryGetValue(name, out view))
            {
                return (T)view;
            }
            T created = new T();
            views[created.PanelName] = created;
            return created;
        }

        public bool CheckViewCreated(string name)
        {
            return views.ContainsKey(name);
        }

        /// <summary>
        /// A disposed panel leaves; a newer panel of the same name stays.
        /// </summary>
        public void RemoveView(string name, BasePanel view)
        {
            BasePanel live;
            if (views.TryGetValue(name, out live) && live == view)
            {
                views.Remove(name);
            }
        }
    }
}
