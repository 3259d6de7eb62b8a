/*
 * Base for factory entities. After the base Start it caches the ids of the upgrade's production
 * entries. It exposes idle state and current product, which subclasses set. Its presentation hook
 * just invokes the callback.
 */
using System.Collections.Generic;
using System.Linq;
using Data;

namespace Contexts.Game.Components
{
    public abstract class FactoryEntity : SceneEntity
    {
        public bool IsIdle { get; protected set; }

        public List<string> ProductIds { get; protected set; }

        public string CurrentProductId { get; protected set; }

        protected override void Start()
        {
            base.Start();
            ProductIds = UpgradeData.Production.Select(i => i.Id).ToList();
        }

        public virtual void SetForPresentation(bool visible, System.Action callback, bool force)
        {
            callback?.Invoke();
        }
    }
}
