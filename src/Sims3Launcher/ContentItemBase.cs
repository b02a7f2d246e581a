/*
 * Holds the observable state of one content entry (type, subtype, name, thumbnails, checked and
 * selected flags, and a status). Each setter raises its own event so that views can follow the
 * change. Identity rests on a string key. By default the key comes from a process-wide counter
 * read once per instance, and subclasses may return something else. Equals and GetHashCode both
 * treat that key case-insensitively under the current culture.
 */
using System;
using System.Drawing;

namespace Sims3Launcher
{
	public class ContentItemBase
	{
		public enum Status : uint
		{
			kEnabled,
			kDisabled,
			kSuccess,
			kFailure,
		}

		public delegate void DataChangedHandler(object sender);
		public event DataChangedHandler OnDataChanged;

		public delegate void ThumbnailAssignHandler(object sender);
		public event ThumbnailAssignHandler OnThumbnailAssign;

		public delegate void StatusThumbnailAssign(object sender);
		public event StatusThumbnailAssign OnStatusThumbnailAssign;

		public delegate void CheckedChangeHandler(object sender);
		public event CheckedChangeHandler OnCheckedChange;

		public delegate void StatusChangeHandler(object sender);
		public event StatusChangeHandler OnStatusChange;

		public delegate void SelectedChangeHandler(object sender);
		public event SelectedChangeHandler OnSelectedChange;

		public ContentType Type
		{
			get
			{
				return mContentType;
			}
			set
			{
				// Setting an equal value returns early, so OnDataChanged fires only on a real
				// change. SubType and ContentName follow the same rule.
				if (mContentType == value)
				{
					return;
				}
				mContentType = value;
				if (OnDataChanged != null)
				{
					OnDataChanged(this);
				}
			}
		}

		public uint SubType
		{
			get
			{
				return mContentSubType;
			}
			set
			{
				if (mContentSubType == value)
				{
					return;
				}
				mContentSubType = value;
				if (OnDataChanged != null)
				{
					OnDataChanged(this);
				}
			}
		}

		public string ContentName
		{
			get
			{
				return mContentName;
			}
			set
			{
				// String.Compare here is culture-sensitive and case-sensitive, and two nulls
				// compare equal. Assigning null over a null name therefore raises nothing.
				if (String.Compare(mContentName, value) == 0)
				{
					return;
				}
				mContentName = value;
				if (OnDataChanged != null)
				{
					OnDataChanged(this);
				}
			}
		}

		static uint sKey;

		static string AssignKey()
		{
			// The increment happens before the read, so the first instance gets "1", the next "2",
			// and so on.
			return (++sKey).ToString();
		}

		public virtual string Key
		{
			get
			{
				return mKey;
			}
		}

		public Image Thumbnail
		{
			get
			{
				return mThumbnail;
			}
			set
			{
				// The thumbnail setters fire on every assignment, even when the same image is set
				// again.
				mThumbnail = value;
				if (OnThumbnailAssign != null)
				{
					OnThumbnailAssign(this);
				}
			}
		}

		public Image StatusThumbnail
		{
			get
			{
				return mStatusThumbnail;
			}
			set
			{
				mStatusThumbnail = value;
				if (OnStatusThumbnailAssign != null)
				{
					OnStatusThumbnailAssign(this);
				}
			}
		}

		public bool Checked
		{
			get
			{
				return mChecked;
			}
			set
			{
				// Fire is computed before the field is overwritten, because that is the only point
				// at which the old value can still be compared.
				bool fire = (mChecked != value);
				mChecked = value;
				if (fire && (OnCheckedChange != null))
				{
					OnCheckedChange(this);
				}
			}
		}

		public Status CurStatus
		{
			get
			{
				return mCurStatus;
			}
			set
			{
				if (mCurStatus != value)
				{
					mCurStatus = value;
					if (OnStatusChange != null)
					{
						OnStatusChange(this);
					}
				}
			}
		}

		public bool Selected
		{
			get
			{
				return mbSelected;
			}
			set
			{
				if (mbSelected != value)
				{
					mbSelected = value;
					if (OnSelectedChange != null)
					{
						OnSelectedChange(this);
					}
				}
			}
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
			// Objects of a different runtime type fall back to reference equality. A DownloadItem
			// and an InstalledItem with equal keys are therefore never equal.
			if (obj.GetType() != this.GetType())
			{
				return base.Equals(obj);
			}
			ContentItemBase item = obj as ContentItemBase;
			// The comparison ignores case, so keys "abc" and "ABC" make two items equal.
			return (String.Compare(this.Key, item.Key, true) == 0);
		}

		public override int GetHashCode()
		{
			// The hash uses the same culture and case rule as Equals, so equal items hash alike. A
			// null key hashes to 0.
			return (null != Key) ? StringComparer.CurrentCultureIgnoreCase.GetHashCode(Key) : 0;
		}

		/// <summary>
		/// This initializer runs for every instance, including subclasses whose Key ignores mKey,
		/// so each one consumes a counter value.
		/// </summary>
		protected string mKey = ContentItemBase.AssignKey();
		protected string mContentName;
		protected ContentType mContentType;
		protected uint mContentSubType;
		protected Image mThumbnail;
		protected Image mStatusThumbnail;
		protected bool mChecked;
		protected bool mbSelected;
		protected Status mCurStatus;
	}
}
