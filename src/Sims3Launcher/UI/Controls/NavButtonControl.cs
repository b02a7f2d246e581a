/*
 * Implements a left-panel navigation button that acts as one member of a radio group. A left click
 * checks it, and the inherited Checked setter then unchecks every sibling NavButtonControl in the
 * same parent. Each visual state (normal, hover, checked) has two images, and the NewDatafound
 * flag picks the "new" set, so a section shows it has fresh content until it is clicked. State
 * changes go through HandleEnableChanged, which picks the region and image from Checked and the
 * flag. The CheckedChanged subscription makes this button redraw when a sibling's click unchecks
 * it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Sims3Launcher.Properties;

namespace Sims3Launcher.UI.Controls
{
    public class NavButtonControl : TSLBaseRadioButtonControl
    {
        /// <summary>
        /// Region ids passed to Utils.SetRegion, one for the unchecked look and one for the checked
        /// look.
        /// </summary>
        private const AppManager.RegionId mDefaultRegion = AppManager.RegionId.kRegion_NavButtonDefault;
        private const AppManager.RegionId mCheckedRegion = AppManager.RegionId.kRegion_NavButtonChecked;

        /// <summary>
        /// When true, every state draws from the mNewData* images instead of the inherited ones; a
        /// left click clears it.
        /// </summary>
        private bool mbNewDatafound = false;

        private Image mNewDataDefaultImage;
        private Image mNewDataHighlightedImage;
        private Image mNewDataCheckedImage;

        private IContainer components;

        /// <summary>
        /// Write-only; setting it redraws at once through HandleEnableChanged, so the marker
        /// appears or disappears without waiting for a mouse event.
        /// </summary>
        public bool NewDatafound
        {
            set
            {
                mbNewDatafound = value;
                HandleEnableChanged();
            }
        }

        public NavButtonControl()
        {
            mDefaultImage = Resources.launcher_leftpanel_btn_section;
            mHighlightedImage = Resources.launcher_leftpanel_btn_section_over;
            mCheckedImage = Resources.launcher_leftpanel_btn_section_outline;
            // The pressed look starts as the checked image; OnMouseDown replaces it with the
            // variant matching the current flag before the base class shows it.
            mPressedImage = mCheckedImage;
            mNewDataDefaultImage = Resources.launcher_leftpanel_btn_section_new;
            mNewDataHighlightedImage = Resources.launcher_leftpanel_btn_section_new_over;
            mNewDataCheckedImage = Resources.launcher_leftpanel_btn_section_new_outline;
            
            // Redraws whenever Checked changes, including when a sibling's click unchecks this
            // button from the base class setter.
            CheckedChanged += OnCheckedChanged;
        }

        /// <summary>
        /// Replaces the base logic without calling it. When disabled, the region and image are left
        /// as they are. When enabled, the checked or default region and image are chosen, each from
        /// the new-data set if the flag is on.
        /// </summary>
        protected override void HandleEnableChanged()
        {
            if (Enabled)
            {
                if (Checked)
                {
                    Utils.SetRegion(this, mCheckedRegion);
                    Image = mbNewDatafound  ? mNewDataCheckedImage : mCheckedImage;
                }
                else
                {
                    Utils.SetRegion(this, mDefaultRegion);
                    Image = mbNewDatafound ? mNewDataDefaultImage : mDefaultImage;
                }
            }
        }

        /// <summary>
        /// Highlights only enabled buttons that are unchecked, so hovering over a checked button
        /// keeps its outline; the base handler is not called.
        /// </summary>
        protected override void OnMouseEnter(EventArgs e)
        {
            if (Enabled && !Checked)
            {
                Image = mbNewDatafound ? mNewDataHighlightedImage : mHighlightedImage;
            }
        }

        /// <summary>
        /// Restores the resting look whatever the enabled state, bypassing the base version.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            HandleEnableChanged();
        }

        /// <summary>
        /// Sets the pressed image before base.OnMouseDown, which displays mPressedImage for an
        /// enabled left press.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (Enabled && e.Button == MouseButtons.Left)
            {
                mPressedImage = mbNewDatafound ? mNewDataCheckedImage : mCheckedImage;
            }
            base.OnMouseDown(e);
        }

        /// <summary>
        /// Repaints the resting state itself instead of calling the base, which would show the
        /// plain default image and lose the checked or new-data look.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (Enabled && e.Button == MouseButtons.Left)
            {
                if (Checked)
                {
                    Utils.SetRegion(this, mCheckedRegion);
                    Image = mbNewDatafound ? mNewDataCheckedImage : mCheckedImage;
                }
                else
                {
                    Utils.SetRegion(this, mDefaultRegion);
                    Image = mbNewDatafound ? mNewDataDefaultImage : mDefaultImage;
                }
            }
        }

        protected override void OnClick(EventArgs e)
        {
            // Only an enabled left-button click counts; clicks that arrive as plain EventArgs do
            // nothing here. Setting Checked to true first redraws and unchecks the siblings, then
            // clearing the flag redraws again with the plain checked image.
            if (Enabled && e is MouseEventArgs && (e as MouseEventArgs).Button == MouseButtons.Left)
            {
                Checked = true;
                NewDatafound = false;
            }

            // No reason to make anyother control handle the checking.
            base.OnClick(e);
        }

        protected void OnCheckedChanged(Object sender, EventArgs e)
        {
            HandleEnableChanged();
        }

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
            this.SuspendLayout();
            this.ResumeLayout(false);
        }

    }
}
