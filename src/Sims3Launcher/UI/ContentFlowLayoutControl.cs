using System.Windows.Forms;
using Sims3Launcher.UI.Controls;

namespace Sims3Launcher.UI
{
    /// <summary>
    /// Row list of installed items for the content panel. Rows are made by CreateItemControl and
    /// filled through UpdateItemControl.
    /// </summary>
    internal sealed class ContentFlowLayoutControl : VirtualFlowLayoutControl
    {
        ContentPanelView mContentPanel;

        internal ContentFlowLayoutControl(TSLFlowLayoutPanel viewPanel, ContentPanelView contentPanel)
            :base(viewPanel)
        {
            mContentPanel = contentPanel;
        }

        /// <summary>
        /// Expects an InstalledItem and a BaseContentControl, as the rows CreateItemControl makes.
        /// </summary>
        protected override void UpdateItemControl(Control ctl, ContentItemBase baseItem, bool bSelfRefresh)
        {
            InstalledItem contentItem = baseItem as InstalledItem;

            // A thumbnail is requested only while the item has none.
            if (contentItem.Thumbnail == null)
            {
                LoadThumbnail(contentItem);
            }

            BaseContentControl itemCtl = ctl as BaseContentControl;
            itemCtl.ContentItem = contentItem;

            // Without bSelfRefresh, the row is left for the caller to repaint.
            if (bSelfRefresh)
            {
                itemCtl.Refresh();
            }
        }

        protected override Control CreateItemControl()
        {
            BaseContentControl contentCtl = new BaseContentControl();

            // Row clicks and checks go to the base class's collection manager.
            contentCtl.OnItemClicked += mCollectionManager.OnSelectItem;
            contentCtl.OnItemChecked += mCollectionManager.OnCheckItem;

            return contentCtl;
        }

        /// <summary>
        /// An installed item has no file: the loader reads its thumbnail by package id.
        /// </summary>
        private void LoadThumbnail(InstalledItem item)
        {
            ThumbnailLoader.Instance.RequestLoad(null, item);
        }
    }
}
