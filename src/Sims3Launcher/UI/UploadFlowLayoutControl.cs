/*
 * Specializes the virtual list for uploads. Each visible row is a BaseTransferControl bound to an
 * UploadItem, and the row's click and check events feed the shared collection manager's selection
 * logic. Binding also requests a missing thumbnail and marks uploaded items as successful.
 */
using System.Windows.Forms;
using Sims3Launcher.UI.Controls;

namespace Sims3Launcher.UI
{
    internal sealed class UploadFlowLayoutControl : VirtualFlowLayoutControl
    {
        UploadPanelView mUploadPanel;

        internal UploadFlowLayoutControl(Sims3Launcher.UI.Controls.TSLFlowLayoutPanel viewPanel, UploadPanelView uploadPanel)
            :base(viewPanel)
        {
            mUploadPanel = uploadPanel;
        }

        protected override void UpdateItemControl(Control ctl, ContentItemBase baseItem, bool bSelfRefresh)
        {
            UploadItem contentItem = baseItem as UploadItem;

            // A thumbnail is requested only while none is set, so rebinding rows on scroll does
            // not request it again.
            if (contentItem.Thumbnail == null)
            {
                LoadThumbnail(contentItem);
            }

            BaseTransferControl itemCtl = ctl as BaseTransferControl;
            itemCtl.TransferItem = contentItem;

            // An item in the uploaded transfer state has its status set to success each time it is
            // bound.
            if (contentItem.XferState == TransferState.kUploaded)
            {
                contentItem.CurStatus = ContentItemBase.Status.kSuccess;
            }

            // Repaints at once only when asked; scroll-driven rebinds pass false, while adds and
            // removes pass true.
            if (bSelfRefresh)
            {
                itemCtl.Refresh();
            }
        }

        protected override Control CreateItemControl()
        {
            BaseTransferControl transferCtl = new BaseTransferControl();

            // Each new row control routes selection clicks and check toggles to the collection
            // manager, so shift, ctrl and plain clicks follow OnSelectItem's rules.
            transferCtl.OnItemClicked += mCollectionManager.OnSelectItem;
            transferCtl.OnItemChecked += mCollectionManager.OnCheckItem;

            return transferCtl;
        }

        private void LoadThumbnail(UploadItem item)
        {
            ThumbnailLoader.Instance.RequestLoad(item.FilePath, item);
        }
    }
}
