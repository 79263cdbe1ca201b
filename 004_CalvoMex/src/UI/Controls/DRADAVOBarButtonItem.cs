/*
 * Defines a DevExpress bar button item that produces DRADAVOBarButtonItemLink links. It registers
 * DRADAVOBarButtonItemLinkControl as the control built for that link type, which keeps the item,
 * its link type and its visual control paired.
 */
using DevExpress.Garsator.Bars;
using System;
using System.Windows;
using System.Windows.Controls;

namespace CalvoMex.UI.Controls
{
	public class DRADAVOBarButtonItem : BarButtonItem
	{
        protected override Type GetLinkType()
        {
            // Tells the bar framework which link type this item produces, and should stay in step
            // with what both CreateLink overloads return.
            return typeof(DRADAVOBarButtonItemLink);
        }

        /// <summary>
        /// Runs once, before the first instance, so DevExpress can build the custom control for any
        /// DRADAVOBarButtonItemLink it meets.
        /// </summary>
        static DRADAVOBarButtonItem()
        {
            // The factory casts its argument directly, so it expects only DRADAVOBarButtonItemLink
            // objects.
            BarItemLinkControlCreator.Default.RegisterObject(typeof(DRADAVOBarButtonItemLink), typeof(DRADAVOBarButtonItemLinkControl), (object link) =>
            {
                return new DRADAVOBarButtonItemLinkControl((DRADAVOBarButtonItemLink)link);
            });
        }
        public override BarItemLink CreateLink(bool isPrivate)
        {
            // Both overloads return a new link, whatever the value of isPrivate.
            return new DRADAVOBarButtonItemLink();
        }
        public override BarItemLink CreateLink()
        {
            DRADAVOBarButtonItemLink link = new DRADAVOBarButtonItemLink();
            return link;
        }
    }
}
