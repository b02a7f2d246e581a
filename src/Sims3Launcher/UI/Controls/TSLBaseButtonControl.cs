/*
 * Provides the shared behavior for image buttons built on a Label. Derived classes fill in the
 * protected images and optional text colors, and the mouse and key handlers swap Image between
 * default, highlighted and pressed. Enabled is tracked in mbEnabled, and setting it calls the
 * virtual HandleEnableChanged, which derived classes override to pick their own resting image.
 * While disabled, clicks, mouse enter, leave, down and up, and key down and up are swallowed: the
 * image stays put and the base Label handlers are not called, so subscribers to those events see
 * nothing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Sims3Launcher.UI;

using System.Drawing.Text;

namespace Sims3Launcher.UI.Controls
{
    public abstract class TSLBaseButtonControl : Label
    {
        private IContainer components;

        /// <summary>
        /// Backing store for the Enabled property below, which hides Control.Enabled; every handler
        /// here tests this field rather than the control's own enabled state.
        /// </summary>
        protected bool mbEnabled = true;

        protected Image mDefaultImage;
        protected Image mHighlightedImage;
        protected Image mPressedImage;
        protected Image mDisabledImage;

        /// <summary>
        /// Color.Empty means the current ForeColor is kept when the enabled state changes.
        /// </summary>
        protected Color mEnabledTextColor = Color.Empty;
        protected Color mDisabledTextColor = Color.Empty;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        /// <summary>
        /// Setting the value always reapplies the look, even if the value did not change.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return mbEnabled;
            }
            set
            {
                mbEnabled = value;
                HandleEnableChanged();
            }
        }

        public TSLBaseButtonControl()
        {
            InitializeComponent();
            // Double buffering follows an application-wide setting; AutoEllipsis cuts off text
            // that does not fit and adds an ellipsis.
            this.DoubleBuffered = AppManager.UseDoubleBuffering;
            this.AutoEllipsis = true;
        }

        /// <summary>
        /// Resting look: the default image and enabled color when enabled, otherwise the disabled
        /// image and disabled color. A color left at Color.Empty leaves ForeColor untouched.
        /// </summary>
        protected virtual void HandleEnableChanged()
        {
            if (mbEnabled)
            {
                Image = mDefaultImage;

                if (mEnabledTextColor != Color.Empty)
                {
                    ForeColor = mEnabledTextColor;
                }
            }
            else
            {
                Image = mDisabledImage;

                if (mDisabledTextColor != Color.Empty)
                {
                    ForeColor = mDisabledTextColor;
                }
            }
        }


        protected override void OnPaint(PaintEventArgs pevent)
        {
            // Grid-fitted ClearType rendering is set on each paint, before the Label draws its
            // text.
            pevent.Graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
            base.OnPaint(pevent);
        }

        // Handles a click "event", processed by our parent containers.
        protected override void OnClick(EventArgs e)
        {
            // Passes the click on only for an enabled left mouse button, so right clicks and
            // clicks raised without mouse arguments never reach Click subscribers.
            if (mbEnabled && e is MouseEventArgs && (e as MouseEventArgs).Button == MouseButtons.Left)
            {
                base.OnClick(e);
            }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            if (mbEnabled)
            {
                Image = mHighlightedImage;
                base.OnMouseEnter(e);
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            if (mbEnabled)
            {
                // Returns to the resting image through the virtual HandleEnableChanged, so a
                // derived class's checked image comes back rather than the plain default.
                HandleEnableChanged();
                base.OnMouseLeave(e);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (mbEnabled && e.Button == MouseButtons.Left)
            {
                Image = mPressedImage;
                base.OnMouseDown(e);
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (mbEnabled)
            {
                // Any key shows the pressed image while it is held; OnKeyUp returns to the default
                // image.
                Image = mPressedImage;
                base.OnKeyDown(e);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (mbEnabled && e.Button == MouseButtons.Left)
            {
                // Releasing the button resets straight to mDefaultImage, not through
                // HandleEnableChanged.
                Image = mDefaultImage;
                base.OnMouseUp(e);
            }
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            if (mbEnabled)
            {
                Image = mDefaultImage;
                base.OnKeyUp(e);
            }
        }
    }
}
