/*
 * Plain data holders for transfer queues: the results of uploads and downloads, and the arguments
 * raised with transfer events. Only UploadQueueItem defines equality, and it compares Item alone.
 */
using System;

namespace Sims3Launcher
{
    /// <summary>
    /// Holds the result of an upload.
    /// </summary>
    public class UploadQueueItem
    {
        public UploadItem Item;
        public TransferResultCode ResultCode;
        public ExchangeError ResultMessage;
        public string Url = string.Empty;
        public string[] PackageIds;

        /// <summary>
        /// Queue items are equal when their items are (ContentItemBase compares by Key).
        /// </summary>
        public override bool Equals(object obj)
        {
            UploadQueueItem other = obj as UploadQueueItem;
            // Two queue items whose Items are both null count as equal; ResultCode, ResultMessage,
            // Url and PackageIds play no part.
            return (null != other && object.Equals(Item, other.Item));
        }

        public override int GetHashCode()
        {
            // A null Item hashes to 0, which agrees with Equals treating two null Items as equal.
            return (null != Item) ? Item.GetHashCode() : 0;
        }
    }

    /// <summary>
    /// Holds the result of a download.
    /// </summary>
    public class DownloadQueueItem
    {
        public DownloadType Type; //Store, Exchange
        public string Id = string.Empty;
        public DownloadItem Item;
        public AuthorizedDownloadManifestResponse StoreDownloadData;
        public DownloadManifestResponse ExchangeDownloadData;
        public TransferResultCode ResultCode;
        public ExchangeError ResultMessage;
    }

    public class TransferEventArgs
    {
        public TransferEventType EventType;
        public TransferResultCode ResultCode;
        public TransferItemBase Item;
        public ExchangeError ResultMessage;

        /// <summary>
        /// Leaves ResultCode and ResultMessage at their defaults; the four-argument overload chains
        /// to this one and then sets both.
        /// </summary>
        public TransferEventArgs(TransferEventType eventType, TransferItemBase item)
        {
            EventType = eventType;
            Item = item;
        }

        public TransferEventArgs(TransferEventType eventType, TransferItemBase item, TransferResultCode resultCode, ExchangeError exErr)
            : this(eventType, item)
        {
            ResultCode = resultCode;
            ResultMessage = exErr;
        }
    }
}
