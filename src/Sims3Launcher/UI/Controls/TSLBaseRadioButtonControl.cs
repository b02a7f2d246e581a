/*
 * Adds a checked state to the image button. Checked changes are accepted only while the button is
 * enabled and raise CheckedChanged. Setting Checked to true also unchecks every other
 * NavButtonControl under the same parent, which gives radio-group behavior among those siblings.
 * The resting image then becomes mCheckedImage or mDefaultImage depending on the state.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Sims3Launcher.Properties;

namespace Sims3Launcher.UI.Controls
{
    public abstract class TSLBaseRadioButtonControl : TSLBaseButtonControl
    {
        protected bool mbChecked = false;
        protected Image mCheckedImage;

        public event System.EventHandler CheckedChanged;

        public bool Checked
        {
            get
            {
                return mbChecked;
            }
            set
            {
                // While disabled, the assignment is ignored and no event fires.
                if (Enabled)
                {
                    mbChecked = value;

                    // The event fires even when the value is unchanged, and it fires before the
                    // siblings are cleared.
                    if (CheckedChanged != null)
                    {
                        CheckedChanged(this, new EventArgs());
                    }

                    if (value)
                    {
                        Control parent = Parent;
                        if (parent != null)
                        {
                            foreach(Control c in parent.Controls)
                            {
                                // Only NavButtonControl siblings are cleared; other controls in
                                // the parent are left alone, and the false assignment does not
                                // cascade any further.
                                if (c != null && c is NavButtonControl && c != this)
                                {
                                    (c as NavButtonControl).Checked = false;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Picks the checked or default image; while disabled the image is left unchanged.
        /// </summary>
        protected override void HandleEnableChanged()
        {            
            if (Enabled)
            {
                if (Checked)
                {
                    Image = mCheckedImage;
                }
                else
                {
                    Image = mDefaultImage;
                }
            }
        }
    }
}
