// Stand-in for DevExpress.Garsator.Core.v14.2 bar items: an item creates links, a link creates the control that shows it.
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace DevExpress.Garsator.Bars
{
    /// <summary>
    /// CreateLink(bool) ignores its flag. A plain link builds its control through
    /// BarItemLinkControlCreator.Default, which uses the factory registered for the link's exact
    /// type or else falls back to BarButtonItemLinkControl. BarButtonItemLink skips the registry.
    /// </summary>
    public interface IBarItemLinkControl
    {
        BarItemLink Link { get; }
    }

    public abstract partial class BarItem : System.Windows.DependencyObject
    {
        protected virtual Type GetLinkType() => typeof(BarItemLink);

        public virtual BarItemLink CreateLink(bool isPrivate) => CreateLink();

        public virtual BarItemLink CreateLink() => new BarItemLink();
    }

    public class BarButtonItem : BarItem
    {
        protected override Type GetLinkType() => typeof(BarButtonItemLink);

        public override BarItemLink CreateLink() => new BarButtonItemLink();
    }

    public class BarItemLink
    {
        protected virtual IBarItemLinkControl CreateBarItemLinkControl() => BarItemLinkControlCreator.Default.Create(this);

        public IBarItemLinkControl CreateControl() => CreateBarItemLinkControl();
    }

    public class BarButtonItemLink : BarItemLink
    {
        protected override IBarItemLinkControl CreateBarItemLinkControl() => new BarButtonItemLinkControl(this);
    }

    public class BarButtonItemLinkControl : ContentControl, IBarItemLinkControl
    {
        public BarButtonItemLinkControl() { }

        public BarButtonItemLinkControl(BarItemLink link) { Link = link; }

        public BarItemLink Link { get; }
    }

    /// <summary>Registry of the control type to build for each link type.</summary>
    public class BarItemLinkControlCreator
    {
        public static BarItemLinkControlCreator Default { get; } = new BarItemLinkControlCreator();

        private readonly Dictionary<Type, Func<object, object>> _creators = new Dictionary<Type, Func<object, object>>();

        public void RegisterObject(Type linkType, Type controlType, Func<object, object> create) => _creators[linkType] = create;

        public IBarItemLinkControl Create(BarItemLink link)
            => _creators.TryGetValue(link.GetType(), out var create) ? (IBarItemLinkControl)create(link) : new BarButtonItemLinkControl(link);
    }
}
