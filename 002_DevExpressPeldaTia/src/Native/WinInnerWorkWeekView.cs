namespace DevExpress.PeldaTia.Native
{
    public class WinInnerWorkWeekView : DevExpress.PeldaTia.InnerWorkWeekView, DevExpress.PeldaTia.Native.IWinInnerSchedulerView
    {
        public WinInnerWorkWeekView(DevExpress.PeldaTia.IInnerSchedulerViewOwner owner, DevExpress.PeldaTia.IWorkWeekViewProperties properties)
            : base(owner, properties)
        {
        }
        /// <summary>
        /// Casts the owner to WorkWeekView, so an owner of any other type makes this throw an
        /// invalid cast exception.
        /// </summary>
        private DevExpress.PeldaTia.WorkWeekView WorkWeekView
        {
            get { return (DevExpress.PeldaTia.WorkWeekView)Owner; }
        }
        /// <summary>
        /// Stored here only so the interface can read and write it; nothing else in this class uses
        /// it.
        /// </summary>
        private int LastVisibleResourceIndex { get; set; }
        /// <summary>
        /// Null while per-pixel scrolling is off; UpdateResourcePerPixelScrollManager builds or
        /// clears it.
        /// </summary>
        private DevExpress.PeldaTia.Drawing.Internal.IResourceScrollManager ResourcePerPixelScrollManager { get; set; }
        protected override bool IsSupportResourcePerPixelScrolling
        {
            get { return WorkWeekView.IsPerPixelScroll(); }
        }
        /// <summary>
        /// Keeps the scroll manager's first visible index in step with the base view's; nothing is
        /// passed on while no manager exists.
        /// </summary>
        protected internal override void SetFirstVisibleResourceIndexCore(int value)
        {
            base.SetFirstVisibleResourceIndexCore(value);
            ResourcePerPixelScrollManager?.SetFirstVisibleResourceIndex(value);
        }
        internal override int ActualResourcesPerPage
        {
            get
            {
                // Without per-pixel scrolling the base page size stands.
                if (!WorkWeekView.IsPerPixelScroll())
                    return base.ActualResourcesPerPage;
                // Builds the manager on first use, so callers need not create it first.
                if (ResourcePerPixelScrollManager == null)
                    UpdateResourcePerPixelScrollManager();
                // Counts filtered categories from the owner, or filtered resources when there is
                // no owner.
                int resourceCount = Owner?.FilteredCategoryCount ?? FilteredResources.Count;
                int visibleCount = ResourcePerPixelScrollManager.VisibleResourceCount;
                // Caps the page at the resources that exist, e.g. 5 fit on screen but 3 resources
                // gives 3.
                return System.Math.Min(visibleCount, resourceCount);
            }
        }
        int DevExpress.PeldaTia.Native.IWinInnerSchedulerView.LastVisibleResourceIndex
        {
            get { return LastVisibleResourceIndex; }
            set { LastVisibleResourceIndex = value; }
        }
        DevExpress.PeldaTia.Drawing.Internal.IResourceScrollManager DevExpress.PeldaTia.Native.IWinInnerSchedulerView.ResourcePerPixelScrollManager
        {
            get { return ResourcePerPixelScrollManager; }
            set { ResourcePerPixelScrollManager = value; }
        }
        void DevExpress.PeldaTia.Native.IWinInnerSchedulerView.UpdateResourcePerPixelScrollManager()
        {
            UpdateResourcePerPixelScrollManager();
        }
        internal override void UpdateResourceScrollManagerVisibleIndexes()
        {
            if (ResourcePerPixelScrollManager == null)
                UpdateResourcePerPixelScrollManager();
            // The manager picks the first visible resource and writes it back through
            // SetFirstVisibleResourceIndexCore, which in turn tells the manager the same index.
            ResourcePerPixelScrollManager?.UpdateVisibleResourceIndices(index => SetFirstVisibleResourceIndexCore(index));
        }
        /// <summary>
        /// Rebuilds the manager each call, so a change of scroll mode replaces or drops the old
        /// one.
        /// </summary>
        private void UpdateResourcePerPixelScrollManager()
        {
            if (!WorkWeekView.IsPerPixelScroll())
            {
                ResourcePerPixelScrollManager = null;
                return;
            }
            ResourcePerPixelScrollManager = DevExpress.PeldaTia.Drawing.Internal.ResourceScrollManagerFactory.Create(WorkWeekView);
        }
    }
}
