using System.Windows.Forms;
using Sims3Launcher.UI.Controls;

namespace Sims3Launcher.UI
{
    internal sealed class DownloadFlowLayoutControl : VirtualFlowLayoutControl
    {
        DownloadPanelView mDownloadPanel;

        internal DownloadFlowLayoutControl(TSLFlowLayoutPanel viewPanel, DownloadPanelView downloadPanel)
            :base(viewPanel)
        {
            mDownloadPanel = downloadPanel;
        }

        /// <summary>
        /// Expects a DownloadItem and a BaseTransferControl, as the rows CreateItemControl makes.
        /// </summary>
        protected override void UpdateItemControl(Control ctl, ContentItemBase baseItem, bool bSelfRefresh)
        {
            DownloadItem contentItem = baseItem as DownloadItem;

            // Thumbnails are requested on demand, only for items bound to a visible row, and only
            // until one is present.
            if (contentItem.Thumbnail == null)
            {
                LoadThumbnail(contentItem);
            }

            BaseTransferControl itemCtl = ctl as BaseTransferControl;
            itemCtl.TransferItem = contentItem;

            if (bSelfRefresh)
            {
                itemCtl.Refresh();
            }
        }

        /// <summary>
        /// Click and check events go straight to the collection manager, so selection lives on
        /// the items.
        /// </summary>
        protected override Control CreateItemControl()
        {
            BaseTransferControl transferCtl = new BaseTransferControl();

            transferCtl.OnItemClicked += mCollectionManager.OnSelectItem;
            transferCtl.OnItemChecked += mCollectionManager.OnCheckItem;

            return transferCtl;
        }

        private void LoadThumbnail(DownloadItem item)
        {
            ThumbnailLoader.Instance.RequestLoad(item.FilePath, item);
        }
    }
}
