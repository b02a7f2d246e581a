/*
 * Virtualizes a scrolling list. Items live in a CollectionManager, but the panel holds at most
 * kVisibleItemsRange (4) row controls, which are rebound to the window of items starting at
 * mFirstVisibleItem. An external scroll bar drives ScrollValue in pixels, with each item
 * kItemHeight tall; when the value crosses into another item, the window moves and
 * UpdateVisibleRange rebinds the rows. AddItem and RemoveItem change the collection, then
 * UpdateVisual creates rows as needed and UpdateVisibleRange rebinds them and drops a surplus row.
 * Subclasses supply row creation and binding.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;
using Sims3Launcher.UI.Controls;
using Sims3Launcher.Properties;

namespace Sims3Launcher
{
    internal abstract class VirtualFlowLayoutControl
    {
        /// <summary>
        /// Number of row controls kept in the panel, and so the number of items shown at once.
        /// </summary>
        private const int kVisibleItemsRange = 4;

        // Must match with the UserControl's design properties (BaseTransferControl.Size,
        // BaseContentControl.Size).
        private const int kItemHeight = 67;

        // If this is higher, than the ScrollMaximum will need to be adjusted.
        private const int kVisibleAreaHeight = kVisibleItemsRange * kItemHeight;

        private TSLFlowLayoutPanel mViewPanel;

        /// <summary>
        /// Last pixel offset handed in by the scroll bar; only its quotient by kItemHeight decides
        /// which items show.
        /// </summary>
        private int mScrollValue;
        /// <summary>
        /// Collection index of the item bound to the first row control; ScrollValue, RemoveItem and
        /// UpdateVisibleRange keep it in range.
        /// </summary>
        private int mFirstVisibleItem;

        /// <summary>
        /// Shared with subclasses, which wire row events to its OnSelectItem and OnCheckItem.
        /// </summary>
        protected CollectionManager mCollectionManager = new CollectionManager();

        #region Abstract Members

        /// <summary>
        /// Binds a row control to an item; bSelfRefresh asks the row to repaint immediately.
        /// </summary>
        protected abstract void UpdateItemControl(Control ctl, ContentItemBase baseItem, bool bSelfRefresh);
        /// <summary>
        /// Returns a fresh row control; UpdateVisual calls it only when a slot in the window has no
        /// row yet.
        /// </summary>
        protected abstract Control CreateItemControl();

        #endregion Abstract Members

        #region Public Members

        internal int Count
        {
            get
            {
                return mCollectionManager.Count;
            }
        }

        /// <summary>
        /// A read-only view of the live list, not a copy.
        /// </summary>
        internal ReadOnlyCollection<ContentItemBase> Items
        {
            get
            {
                return mCollectionManager.Items;
            }
        }

        #endregion Public Members


        #region Scroll Members

        internal int ScrollValue
        {
            get
            {
                return mScrollValue;
            }
            set
            {
                // Don't need to adjust anything if the we're already at the 'ScrollValue'.
                if (mScrollValue != value)
                {
                    // Example: a value of 150 gives 150 / 67 = 2.24, truncated to item 2.
                    int firstCalc = (int)(value / (float)kItemHeight);
                    mScrollValue = value;
                    // The 'mFirstVisibleItem' will change only when scrolling
                    // between items (e.g, when item 1 is at the top and item 5 at the
                    // end of the visible range, then any scrolling between 0 ~ 1 will 
                    // not change it).
                    if (firstCalc != mFirstVisibleItem)
                    {
                        int itemsCount = Count;
                        if (itemsCount >= kVisibleItemsRange)
                        {
                            // Clamps the start so the last page stays full: with 5 items the start
                            // cannot pass 1, so an offset of 150 still yields item 1. With fewer
                            // than four items this clamp is skipped.
                            firstCalc = Math.Min(firstCalc, itemsCount - kVisibleItemsRange);
                        }

                        // Make sure we scroll to a different item, instead of sitting at the same.
                        if (firstCalc != mFirstVisibleItem)
                        {
                            mFirstVisibleItem = firstCalc;
                            // Scroll-driven rebinds do not force each row to repaint.
                            UpdateVisibleRange(false);
                        }
                    }
                }
            }
        }

        internal bool AutoScroll
        {
            get
            {
                return mViewPanel.AutoScroll;
            }
            set
            {
                mViewPanel.AutoScroll = value;
            }
        }

        // Scroll bar properties.
        internal int ScrollMinimum
        {
            get
            {
                return 0;
            }
        }

        internal int ScrollMaximum
        {
            get
            {
                // Total content height in pixels: 10 items give 670.
                return Count * kItemHeight;
            }
        }

        internal int ScrollLargeChange
        {
            get
            {
                // The page step is one full window, 4 × 67 = 268 pixels.
                return kVisibleAreaHeight;
            }
        }

        internal int ScrollSmallChange
        {
            get
            {
                // One percent of the content height, at least 1: 10 items give 670 / 100 = 6, and
                // an empty list gives 1.
                return Math.Max(1, (Count * kItemHeight) / 100);
            }
        }

        internal bool ScrollVisible
        {
            get
            {
                // A scroll bar is needed only when there are more items than rows.
                return (Count > kVisibleItemsRange);
            }
        }

        #endregion Scroll Members


        internal VirtualFlowLayoutControl(TSLFlowLayoutPanel viewPanel)
        {
            // Rejects a null panel; mViewPanel is assigned only here.
            if (viewPanel == null)
            {
                throw new ArgumentNullException("viewPanel");
            }

            mViewPanel = viewPanel;
        }

        internal bool AddItem(ContentItemBase newItem, bool bAddOnTop)
        {
            // A null item, or a key that is already present, makes this return false with the
            // panel untouched.
            bool bResult = mCollectionManager.AddItem(newItem, bAddOnTop);
            if (!bResult)
            {
                return false;
            }

            if (mViewPanel != null)
            {
                // Layout is suspended so that creating and rebinding rows ends in a single layout
                // pass.
                mViewPanel.SuspendLayout();

                // UpdateVisual runs first so a new row control exists before UpdateVisibleRange
                // walks the panel's rows.
                UpdateVisual(true);
                UpdateVisibleRange(true);

                mViewPanel.ResumeLayout();
            }

            return true;
        }

        /// <summary>
        /// Appends the item at the end of the list.
        /// </summary>
        internal void AddItem(ContentItemBase newItem)
        {
            AddItem(newItem, false);
        }

        internal bool RemoveItem(string itemKey)
        {
            // Receives the removed item's index from the collection; it stays -1 if the removal
            // fails.
            int lastIndex = -1;
            bool bResult = mCollectionManager.RemoveItem(itemKey, ref lastIndex);
            if (!bResult)
            {
                return false;
            }

            // Shifts the window up one row when it is not at the top and the removed item was not
            // below it, so the rows below still fill the page after the list shrinks.
            if (mFirstVisibleItem > 0 && lastIndex < mFirstVisibleItem + kVisibleItemsRange)
            {
                mFirstVisibleItem--;
            }

            if (mViewPanel != null)
            {
                mViewPanel.SuspendLayout();

                // Rebinding first lets UpdateVisibleRange drop a row that has no item left;
                // UpdateVisual then binds the remaining window.
                UpdateVisibleRange(true);
                UpdateVisual(true);

                // We're at the bottom so we need to make sure that the scroll adjusts so that the top-most
                // item becomes visible.
                if (Count == 3 && lastIndex == Count)
                {
                    // Example: removing index 3 from four items leaves Count 3 and lastIndex 3,
                    // and the panel scrolls to 3 × 67 = 201.
                    mViewPanel.AutoScrollPosition = new Point(0, ScrollMaximum);
                }

                mViewPanel.ResumeLayout();
            }

            return true;
        }

        /// <summary>
        /// Looks up by key; returns null for a null, empty or unknown key.
        /// </summary>
        internal ContentItemBase GetItem(string itemKey)
        {
            return mCollectionManager.GetItem(itemKey);
        }

        internal void Clear()
        {
            mCollectionManager.Clear();
            // Resets the window to the top and drops every row control; UpdateVisual creates rows
            // again on the next add.
            mFirstVisibleItem = 0;

            if (mViewPanel != null)
                mViewPanel.Controls.Clear();
        }

        /// <summary>
        /// A snapshot of the selected items, in list order.
        /// </summary>
        internal ReadOnlyCollection<ContentItemBase> GetSelectedItems()
        {
            return mCollectionManager.GetSelectedItems();
        }

        internal ReadOnlyCollection<ContentItemBase> GetSelectedItems(Predicate<ContentItemBase> match)
        {
            return mCollectionManager.GetSelectedItems(match);
        }

        internal int GetSelectedItemsCount()
        {
            return mCollectionManager.GetSelectedItemsCount();
        }

        internal bool IsAnyItemSelected()
        {
            return mCollectionManager.IsAnyItemSelected();
        }

        /// <summary>
        /// Checking an item also selects it, and unchecking deselects it.
        /// </summary>
        internal void CheckItem(ContentItemBase item, bool bChecked)
        {
            mCollectionManager.OnCheckItem(item, bChecked);
        }

        internal ContentItemBase GetFirstSelectedItem()
        {
            // Returns the first selected item in list order, or null if none is selected.
            return mCollectionManager.GetFirstSelectedItem();
        }


        #region Update Items

        private void UpdateVisibleRange(bool bRefreshControls)
        {
            if (mViewPanel == null)
                return;

            // We allow only one controls to be removed at one time for efficiency.
            int count = mViewPanel.Controls.Count;
            // With no rows in the panel there is nothing to rebind; only UpdateVisual creates
            // rows.
            if (count <= 0)
            {
                return;
            }


            int itemsCount = Count;
            // Row i is bound to item mFirstVisibleItem + i.
            int vectorIndex = mFirstVisibleItem;

            foreach (Control ctl in mViewPanel.Controls)
            {
                if (vectorIndex >= itemsCount)
                {
                    // The first row with no item left is removed, and the loop stops right away,
                    // so it never continues over the changed control collection.
                    mViewPanel.Controls.Remove(ctl);
                    break;
                }

                UpdateItemControl(ctl, mCollectionManager[vectorIndex++], bRefreshControls);
            }

            // Adjust the top-most index if it's going out of range. Do this after everything is done.
            // This can only happen when we receive notifications and hence, the change is 
            // actually affecting the visible range. Always move in 1 at a time.
            int lastFirstVisible = (itemsCount - kVisibleItemsRange + 1);
            // Example: 6 items give a limit of 3, so a start of 4 drops to 3; 2 items give -1,
            // which Math.Max turns into 0.
            if (mFirstVisibleItem > lastFirstVisible)
            {
                mFirstVisibleItem = Math.Max(0, (lastFirstVisible));
            }
        }

        private void UpdateVisual(bool bRefreshControls)
        {
            if (mViewPanel == null)
                return;

            // End of the window, exclusive: a start of 2 with 5 items gives min(6, 5) = 5, so
            // items 2 to 4 are shown.
            int visibleLastIndex = Math.Min(mFirstVisibleItem + kVisibleItemsRange, Count);
            int vectorIndex = mFirstVisibleItem;
            int rangedIndex = mFirstVisibleItem;

            while (vectorIndex < visibleLastIndex)
            {
                ContentItemBase item = mCollectionManager[vectorIndex];
                Control itemCtl = null;

                // Row slot for this item, counting from 0 at the start of the window.
                int controlIndex = rangedIndex - mFirstVisibleItem;
                // A slot past the existing rows gets a newly created control appended, so rows are
                // created only as the list grows, up to four.
                if (controlIndex >= mViewPanel.Controls.Count &&
                    controlIndex < kVisibleItemsRange)
                {
                    itemCtl = CreateItemControl();
                    mViewPanel.Controls.Add(itemCtl);
                }
                else
                {
                    // Otherwise the existing row in that slot is reused and rebound.
                    itemCtl = mViewPanel.Controls[controlIndex];
                }

                if (itemCtl != null)
                {
                    UpdateItemControl(itemCtl, item, bRefreshControls);
                }

                vectorIndex++;
                rangedIndex++;
            }
        }

        #endregion Update Items


        /// <summary>
        /// Holds the items in display order together with their selection and check flags, using
        /// shift, ctrl and plain click rules. Every access locks the list; Monitor locks are
        /// reentrant, so the nested Count calls inside a lock do not block.
        /// </summary>
        protected class CollectionManager
        {
            /// <summary>
            /// Anchor for shift-click ranges: the last item selected by a plain or ctrl click.
            /// </summary>
            private ContentItemBase mLastSelectedItem;
            private List<ContentItemBase> mItems = new List<ContentItemBase>();

            public CollectionManager()
            {
            }

            public int Count
            {
                get
                {
                    lock (mItems)
                    {
                        return mItems.Count;
                    }
                }
            }

            public ReadOnlyCollection<ContentItemBase> Items
            {
                get
                {
                    lock (mItems)
                    {
                        // Wraps the list rather than copying it, so the view reflects later
                        // changes.
                        return mItems.AsReadOnly();
                    }
                }
            }

            public ContentItemBase this[int index]
            {
                get
                {
                    lock (mItems)
                    {
                        // Out-of-range indices give null rather than throwing.
                        return (index >= 0 && index < Count) ? mItems[index] : null;
                    }
                }
                set
                {
                    lock (mItems)
                    {
                        // Writes to an out-of-range index are ignored.
                        if (index >= 0 && index < Count)
                            mItems[index] = value;
                    }
                }
            }

            public bool AddItem(ContentItemBase newItem, bool bAddOnTop)
            {
                return AddItem(mItems, newItem, bAddOnTop);
            }

            public bool RemoveItem(string itemKey, ref int lastIndex)
            {
                return RemoveItem(mItems, itemKey, ref lastIndex);
            }

            public ContentItemBase GetItem(string itemKey)
            {
                return GetItem(mItems, itemKey);
            }

            public void Clear()
            {
                Clear(mItems);
            }

            public int IndexOf(ContentItemBase item)
            {
                return IndexOf(mItems, item);
            }

            public int GetSelectedItemsCount()
            {
                // Counts a snapshot of the selected items.
                return GetSelectedItems().Count;
            }

            public bool IsAnyItemSelected()
            {
                lock (mItems)
                {
                    foreach (ContentItemBase item in mItems)
                    {
                        if (item.Selected)
                            return true;
                    }
                    return false;
                }
            }

            public ReadOnlyCollection<ContentItemBase> GetSelectedItems()
            {
                lock (mItems)
                {
                    // FindAll copies the matches, so the result does not change when the selection
                    // changes later.
                    return new ReadOnlyCollection<ContentItemBase>(mItems.FindAll(IsItemSelected));
                }
            }

            public ReadOnlyCollection<ContentItemBase> GetSelectedItems(Predicate<ContentItemBase> match)
            {
                lock (mItems)
                {
                    return new ReadOnlyCollection<ContentItemBase>(mItems.FindAll(delegate(ContentItemBase item)
                    {
                        // Selection is tested first, so match is called only on selected items.
                        return IsItemSelected(item) && match(item);
                    }));
                }
            }

            public ContentItemBase GetFirstSelectedItem()
            {
                lock (mItems)
                {
                    return mItems.Find(IsItemSelected);
                }
            }

            // Either checks or unchecks the item.
            public void OnCheckItem(ContentItemBase item, bool bChecked)
            {
                if (item == null)
                    return;

                lock (mItems)
                {
                    // Selected mirrors Checked, keeping the two flags in step when a check box is
                    // toggled.
                    item.Checked = bChecked;
                    item.Selected = bChecked;
                }
            }

            /// <summary>
            /// Applies the click rules for a row: shift selects a range from the anchor, ctrl
            /// toggles one item, and a plain click selects only this item. A null item is ignored.
            /// </summary>
            public void OnSelectItem(ContentItemBase item, bool bShift, bool bCtrl)
            {
                if (item == null)
                    return;

                lock (mItems)
                {
                    // Selection state before any clearing; only the ctrl branch uses it, to
                    // toggle.
                    bool bSelected = IsItemSelected(item);

                    if (bShift)
                    {
                        // A shift-click replaces any earlier selection with the range.
                        ClearSelectedItems(true);

                        // mLastSelectedItem is not moved, so successive shift-clicks extend from
                        // the same anchor; a null or missing anchor gives -1.
                        int first = this.IndexOf(mLastSelectedItem);
                        int last = this.IndexOf(item);

                        // Occurs when the last selected item is no longer in the filtered list.
                        if (last < 0)
                            return;

                        // Without an anchor the range starts at the top. Example: an anchor at 5
                        // and a click on 2 select items 2 to 5, with the order swapped inside
                        // SelectRange.
                        if (first < 0)
                            first = 0;

                        // Unselects all items, and then select the ones in the range.
                        SelectRange(first, last, true);
                    }
                    else if (bCtrl)
                    {
                        // A ctrl-click toggles only the clicked item.
                        if (bSelected)
                        {
                            // Don't touch any other ones if one item is clicked with the CTRL key pressed.
                            item.Selected = false;
                            item.Checked = false;

                            // This could occur if we move from one filter to another, when a selected
                            // item from the old filter is still selected from the new.
                            if (item.Equals(mLastSelectedItem))
                                mLastSelectedItem = null;
                        }
                        else
                        {
                            item.Selected = true;
                            item.Checked = true;
                            // The ctrl-selected item becomes the anchor for a later shift-click.
                            mLastSelectedItem = item;
                        }
                    }
                    else if (!bShift && !bCtrl)
                    {
                        // Preserves all selected items when clicking on something at the bottom, or when
                        // right-clicking on an item besides the selected ones. The selected items will end up
                        // checked afterwards.
                        ClearSelectedItems(true);

                        // On a plain click, only this item ends up selected and checked, and it
                        // becomes the anchor.
                        item.Selected = true;
                        item.Checked = true;
                        mLastSelectedItem = item;
                    }
                }
            }


            /// <summary>
            /// Clears Selected on every item, and clears Checked too when bUncheck is set.
            /// </summary>
            private void ClearSelectedItems(bool bUncheck)
            {
                lock (mItems)
                {
                    foreach (ContentItemBase item in mItems)
                    {
                        item.Selected = false;
                        if (bUncheck)
                            item.Checked = false;
                    }
                }
            }

            private void SelectRange(int first, int last, bool bCheck)
            {
                // Out-of-range bounds make the call do nothing; the bounds are checked before the
                // swap, so either order is accepted.
                if (first < 0 || first >= Count ||
                    last < 0 || last >= Count)
                {
                    return;
                }

                lock (mItems)
                {
                    // Swap over if the positions are reversed.
                    if (first > last)
                    {
                        int cur = first;
                        first = last;
                        last = cur;
                    }

                    for (int i = first; i <= last; i++)
                    {
                        // Uses the locked indexer, whose index is in range after the check above.
                        this[i].Selected = true;

                        if (bCheck)
                            this[i].Checked = true;
                    }
                }
            }

            /// <summary>
            /// Null-tolerant predicate used by the Find and FindAll calls.
            /// </summary>
            private static bool IsItemSelected(ContentItemBase item)
            {
                if (item == null)
                    return false;

                return item.Selected;
            }

            /// <summary>
            /// The static helpers take the list explicitly, and each one locks it.
            /// </summary>
            private static bool AddItem(List<ContentItemBase> list, ContentItemBase newItem, bool bAddOnTop)
            {
                if (newItem == null || list == null)
                {
                    return false;
                }

                // Keys are unique: an item whose Key is already present is rejected.
                ContentItemBase currentItem = GetItem(list, newItem.Key);
                if (currentItem != null)
                {
                    return false;
                }


                lock (list)
                {
                    // bAddOnTop puts the item at index 0 and shifts every other item down one
                    // place.
                    if (bAddOnTop)
                        list.Insert(0, newItem);
                    else
                        list.Add(newItem);
                }

                return true;
            }


            /// <summary>
            /// lastIndex is written only on success.
            /// </summary>
            private static bool RemoveItem(List<ContentItemBase> list, string itemKey, ref int lastIndex)
            {
                ContentItemBase currentItem = GetItem(list, itemKey);
                // Fails when the key is null, empty or not found.
                if (currentItem == null || list == null)
                {
                    return false;
                }

                lock (list)
                {
                    // We expect that most times the user will do this on the head of the queue.
                    lastIndex = list.LastIndexOf(currentItem);
                    list.Remove(currentItem);
                }

                return true;
            }

            private static ContentItemBase GetItem(List<ContentItemBase> list, string itemKey)
            {
                if (String.IsNullOrEmpty(itemKey) || list == null)
                {
                    return null;
                }

                lock (list)
                {
                    return list.Find(delegate(ContentItemBase match)
                    {
                        // Matches by string equality on Key; the first match wins.
                        return match.Key == itemKey;
                    });
                }
            }

            private static void Clear(List<ContentItemBase> list)
            {
                if (list == null)
                {
                    return;
                }

                lock (list)
                {
                    list.Clear();
                }
            }

            private static int IndexOf(List<ContentItemBase> list, ContentItemBase item)
            {
                if (list == null || item == null)
                {
                    return -1;
                }

                lock (list)
                {
                    // Compares with the item's Equals; returns -1 for a null item or one that is
                    // not in the list.
                    return list.IndexOf(item);
                }
            }
        }
    }
}
