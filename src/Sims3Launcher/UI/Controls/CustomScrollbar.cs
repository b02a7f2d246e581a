/*
 * Draws a skinned vertical scrollbar from image resources and keeps two linked positions: Value,
 * in the Minimum to Maximum range, and moThumbTop, the thumb's pixel offset below the up arrow.
 * The thumb height is LargeChange / Maximum of the track, but never less than 56 pixels. Arrow
 * presses, track clicks and the wheel change both positions and raise Scroll; a thumb drag moves
 * the thumb in MoveThumb and raises Scroll from MouseMove. A 125 ms timer repeats arrow steps
 * while an arrow stays pressed, and the mouse handlers swap normal, hover and pressed images using
 * flags that MouseDown sets and MouseUp clears.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Sims3Launcher.Properties;

namespace Sims3Launcher.UI.Controls
{
    [Designer(typeof(Sims3Launcher.UI.Controls.ScrollbarControlDesigner))]
    public class CustomScrollbar : UserControl
    {
        /// <summary>
        /// LargeChange is the span of Value shown at once: it sets the thumb's share of the track
        /// and is subtracted from Maximum to give the largest Value the arrows can reach.
        /// </summary>
        protected int moLargeChange = 10;
        protected int moSmallChange = 1;
        protected int moMinimum;
        protected int moMaximum = 100;
        protected int moValue;

        /// <summary>
        /// Distance in pixels from the thumb's top edge to the point where it was pressed, kept
        /// through a drag so the thumb does not jump to the pointer.
        /// </summary>
        private int mnClickPoint;
        private const int kThumbDefaultHeight = 56;
        /// <summary>
        /// Each arrow step moves Value by this many units, and a track click moves it by three
        /// steps.
        /// </summary>
        private const int kContentItemHeight = 67;

        protected System.Drawing.Image moUpArrowImage;
        protected System.Drawing.Image moDownArrowImage;
        protected System.Drawing.Image moThumbArrowImage;
        protected System.Drawing.Image moThumbMiddleImage;
        protected System.Drawing.Image moBackgroundImage;

        /// <summary>
        /// The mouse handlers keep this between 0 and the track height minus the thumb height;
        /// OnPaint and the hit tests add the up arrow height to it.
        /// </summary>
        protected int moThumbTop;
        protected bool moAutoSize;
        protected bool moMouseOnUpArrow;
        protected bool moMouseOnDownArrow;
        protected bool moMouseDownOnUpArrow;
        protected bool moMouseDownOnDownArrow;
        /// <summary>
        /// moThumbDown is set when the thumb is pressed, and moThumbDragging once the mouse moves
        /// while it is down; MouseUp clears both.
        /// </summary>
        private bool moThumbDown;
        private bool moThumbDragging;
        /// <summary>
        /// Backing delegate for Scroll; it is invoked directly, so each caller checks it for null
        /// first.
        /// </summary>
        private EventHandler moOnScroll;
        private System.ComponentModel.IContainer components;

        public event EventHandler Scroll
        {
            add
            {
                moOnScroll += value;
            }
            remove
            {
                moOnScroll -= value;
            }

        }

        /// <summary>
        /// The press timer is created by the constructor and is not held in components, so it is
        /// disposed separately.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing)
            {
                moMousePressTimer.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.Timers.Timer moMousePressTimer;

        
        /// <summary>
        /// Example: a 260 px track with LargeChange 10 and Maximum 100 gives 26 px, which is raised
        /// to 56. The minimum is applied after the track cap, so a track shorter than 56 px still
        /// yields 56. Only the constructor calls this method.
        /// </summary>
        private int GetThumbHeight()
        {
            int nTrackHeight = this.Height - (UpArrowImage.Height + DownArrowImage.Height);
            float thumbHeight = (float)this.LargeChange / (float)this.Maximum * nTrackHeight;
            int returnValue = (int)thumbHeight;
            if (returnValue > nTrackHeight)
            {
                returnValue = nTrackHeight;
                thumbHeight = nTrackHeight;
            }
            if (returnValue < CustomScrollbar.kThumbDefaultHeight)
            {
                returnValue = CustomScrollbar.kThumbDefaultHeight;
                thumbHeight = CustomScrollbar.kThumbDefaultHeight;
            }
            return returnValue;
        }
        
        public CustomScrollbar()
            : base()
        {
            InitializeComponent();

            // Activate double buffering
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);


            // The arrow images have to be set before any size is computed, because every height
            // calculation reads them.
            this.UpArrowImage = Resources.launcher_scrollbar_btn_up;
            this.DownArrowImage = Resources.launcher_scrollbar_btn_dwn;
            this.ThumbMiddleImage = Resources.launcher_scrollbar_thumb;
            this.ScrollbarBackgroundImage = Resources.launcher_scrollbar_bk;

            moMousePressTimer = new System.Timers.Timer();
            // While an arrow is held, each tick repeats one step every 125 ms, after the first
            // step that MouseDown makes itself.
            moMousePressTimer.Interval = 125;
            moMousePressTimer.Enabled = false;
            // Elapsed is raised on this control's thread, where the value and thumb are changed.
            moMousePressTimer.SynchronizingObject = this;
            moMousePressTimer.Elapsed += new System.Timers.ElapsedEventHandler(CustomScrollbar_TickElapsed);

            this.Width = UpArrowImage.Width;
            // The minimum height fits both arrows plus a thumb of at least 56 px, so the track can
            // always hold the smallest thumb.
            this.MinimumSize = new System.Drawing.Size(UpArrowImage.Width, UpArrowImage.Height + DownArrowImage.Height + GetThumbHeight());
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // CustomScrollbar
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;

            this.Name = "CustomScrollbar";
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.CustomScrollbar_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.CustomScrollbar_MouseMove);
            this.MouseEnter += new System.EventHandler(this.CustomScrollbar_MouseEnter);
            this.MouseLeave += new System.EventHandler(this.CustomScrollbar_MouseLeave);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.CustomScrollbar_MouseUp);
            this.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.CustomScrollbar_MouseWheel);
            this.ResumeLayout(false);

        }

	    [Category("Behavior"),
		DefaultValue(false),
		Description("LargeChange"),
        EditorBrowsable(EditorBrowsableState.Always),
        Browsable(true)]
        public int LargeChange
        {
            get 
            { 
                return moLargeChange; 
            }
            set 
            { 
                // Changing LargeChange, SmallChange, Minimum or Maximum only repaints: moThumbTop
                // is not recomputed until Value is set again, and no Scroll is raised.
                moLargeChange = value; 
                Invalidate();
            }
        }

	    [Category("Behavior"),
		DefaultValue(false),
		Description("SmallChange"),
        EditorBrowsable(EditorBrowsableState.Always),
        Browsable(true)]
        public int SmallChange
        {
            get 
            { 
                return moSmallChange; 
            }
            set 
            { 
                moSmallChange = value; 
                Invalidate();
            }
        }

	    [Category("Behavior"),
		DefaultValue(false),
		Description("Minimum"),
        EditorBrowsable(EditorBrowsableState.Always),
        Browsable(true)]
        public int Minimum
        {
            get 
            { 
                return moMinimum; 
            }
            set 
            { 
                moMinimum = value; 
                Invalidate();
            }
        }

        [Category("Behavior"),
		DefaultValue(false),
		Description("Maximum"),
        EditorBrowsable(EditorBrowsableState.Always),
        Browsable(true)]
        public int Maximum
        {
            get
            {
                return moMaximum;
            }
            set
            {
                moMaximum = value;
                Invalidate();
            }
        }

	    [Category("Behavior"),
		DefaultValue(false),
		Description("Value"),
        EditorBrowsable(EditorBrowsableState.Always),
        Browsable(true)]
        public int Value
        {
            get
            {
                return moValue;
            }
            set
            {
                // Value is stored as given, without clamping, and setting it raises no Scroll.
                moValue = value;
                int nTrackHeight = this.Height - (UpArrowImage.Height + DownArrowImage.Height);
                float thumbHeight = (float)this.LargeChange / (float)this.Maximum * nTrackHeight;
                int nThumbHeight = (int)thumbHeight;
                if (nThumbHeight > nTrackHeight)
                {
                    nThumbHeight = nTrackHeight;
                    thumbHeight = nTrackHeight;
                }
                if (nThumbHeight < CustomScrollbar.kThumbDefaultHeight)
                {
                    nThumbHeight = CustomScrollbar.kThumbDefaultHeight;
                    thumbHeight = CustomScrollbar.kThumbDefaultHeight;
                }
                int nValidTrackHeight = nTrackHeight - nThumbHeight;
                // A Value above Maximum − LargeChange pins the thumb to the bottom, and a zero
                // range leaves it at the top.
                int nValidRange = this.Maximum - this.Minimum - LargeChange;
                float percent = 0; 
                if(nValidRange != 0)
                {
                    percent = (float)(moValue - this.Minimum) / (float)nValidRange;
                    if (percent >= 1)
                    {
                        percent = 1;
                    }
                }
                // Example: Height 300 with 20 px arrows gives a 260 px track and a 56 px thumb.
                // With Minimum 0, Maximum 100 and LargeChange 10, Value 45 is 45 / 90 = 0.5 of the
                // 204 px free track, so moThumbTop becomes 102.
                float nLocation = percent * nValidTrackHeight;
                moThumbTop = (int)nLocation;
                Invalidate();
            }
        }

	    [Category("Skin"),
		DefaultValue(false),
		Description("Up Arrow Graphic"),
        Browsable(true),
        EditorBrowsable(EditorBrowsableState.Always)]
        public System.Drawing.Image UpArrowImage
        {
            get 
            { 
                return moUpArrowImage; 
            }
            set 
            { 
                moUpArrowImage = value;
                this.Invalidate();
            }
        }

	    [Category("Skin"),
		DefaultValue(false),
		Description("Down Arrow Graphic"),
        Browsable(true),
        EditorBrowsable(EditorBrowsableState.Always)]
        public System.Drawing.Image DownArrowImage
        {
            get 
            { 
                return moDownArrowImage; 
            }
            set 
            { 
                moDownArrowImage = value;
                this.Invalidate();
            }
        }

	    [Category("Skin"),
		DefaultValue(false),
		Description("Thumb Middle Graphic"),
        Browsable(true),
        EditorBrowsable(EditorBrowsableState.Always)]
        public System.Drawing.Image ThumbMiddleImage
        {
            get 
            { 
                return moThumbMiddleImage; 
            }
            set 
            { 
                moThumbMiddleImage = value;
                this.Invalidate();
            }
        }

	    [Category("Skin"),
		DefaultValue(false),
		Description("Background Graphic"),
        Browsable(true),
        EditorBrowsable(EditorBrowsableState.Always)]
        public System.Drawing.Image ScrollbarBackgroundImage
        {
            get 
            { 
                return moBackgroundImage; 
            }
            set 
            { 
                moBackgroundImage = value;
                this.Invalidate();
            }
        }

        // Thumb height, at least kThumbDefaultHeight and at most the track height
        private int GetSpanHeight()
        {
            int nTrackHeight = this.Height - (UpArrowImage.Height + DownArrowImage.Height);
            // Casting Maximum to float makes this a float division, so 10 / 100 gives 0.1 rather
            // than 0.
            float percent = this.LargeChange / (float)this.Maximum;
            float thumbHeight = percent * nTrackHeight;
            int returnValue = (int)thumbHeight;
            if (returnValue > nTrackHeight)
            {
                returnValue = nTrackHeight;
                thumbHeight = nTrackHeight;
            }
            // The minimum is checked last, so on a track under 56 px the returned height is larger
            // than the track.
            if (returnValue < CustomScrollbar.kThumbDefaultHeight)
            {
                returnValue = CustomScrollbar.kThumbDefaultHeight;
                thumbHeight = CustomScrollbar.kThumbDefaultHeight;
            }
            return returnValue;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (!this.Visible)
                return;

            // Bicubic interpolation smooths the images, which are stretched to the control's width
            // and to the thumb's height.
            e.Graphics.InterpolationMode = InterpolationMode.Bicubic;

            // Draws the up arrow - the width of the image is determined by the control, if the control's height is less then the image's, the image will be cut
            if (UpArrowImage != null)
            {
                e.Graphics.DrawImage(UpArrowImage, new Rectangle(new Point(0, 0), new Size(this.Width, this.UpArrowImage.Height)));
            }

            // Draws the background middle track from right below the up arrow to right above the down arrow
            e.Graphics.DrawImage(ScrollbarBackgroundImage, new Rectangle(0, UpArrowImage.Height, this.Width, this.Height - (this.DownArrowImage.Height + UpArrowImage.Height)));

            // The thumb height is recomputed on each paint, so it follows the current Height,
            // LargeChange and Maximum even before Value is set again.
            int nThumbHeight = GetSpanHeight();

            int nTop = moThumbTop;
            // moThumbTop is relative to the track, so the up arrow height is added to get the
            // client y.
            nTop += UpArrowImage.Height;
            // Draws the middle thumb
            e.Graphics.DrawImage(ThumbMiddleImage, new Rectangle(0 , nTop, this.Width, nThumbHeight));
            
            // Draws the down arrow - the width of the image is determined by the control, if the control's height is less then the image's, the image will be cut
            if (DownArrowImage != null)
            {
                e.Graphics.DrawImage(DownArrowImage, new Rectangle(new Point(0, this.Height - this.DownArrowImage.Height), new Size(this.Width, this.DownArrowImage.Height)));
            }
        }

        /// <summary>
        /// SynchronizingObject makes this run on the control's thread while the timer is enabled,
        /// and the flags tell which arrow is held. MouseMove and MouseLeave leave those flags alone
        /// during a press, so repetition continues even after the pointer slides off the arrow,
        /// until MouseUp. Here the thumb height is raised to 56 px but not capped at the track
        /// height.
        /// </summary>
        private void CustomScrollbar_TickElapsed(object sender, EventArgs e)
        {
            int nTrackHeight = this.Height - (UpArrowImage.Height + DownArrowImage.Height);
            float thumbHeight = (float)this.LargeChange / (float)this.Maximum * nTrackHeight;
            int nThumbHeight = (int)thumbHeight;
            if (nThumbHeight < CustomScrollbar.kThumbDefaultHeight)
            {
                nThumbHeight = CustomScrollbar.kThumbDefaultHeight;
                thumbHeight = CustomScrollbar.kThumbDefaultHeight;
            }

            if (moMouseOnUpArrow)
            {
                MoveThumbByOffset(nTrackHeight, nThumbHeight, -1);
            }
            else if (moMouseOnDownArrow)
            {
                MoveThumbByOffset(nTrackHeight, nThumbHeight, 1);
            }
        }

        [Category("Appearance"),
        DefaultValue(false),
        Description("AutoSize"),
        EditorBrowsable(EditorBrowsableState.Always),
        Browsable(true)]
        public override bool AutoSize
        {
            get
            {
                return base.AutoSize;
            }
            set
            {
                base.AutoSize = value;
                // The width is pinned to the up arrow image, and the designer then offers only
                // vertical resizing.
                if(base.AutoSize)
                {
                    this.Width = moUpArrowImage.Width;
                }
            }
        }

        private void CustomScrollbar_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // The hit tests use Control.MousePosition converted to client coordinates, while the
            // track-click test further down uses e.Y.
            Point pos = PointToClient(Control.MousePosition);

            int nTrackHeight = this.Height - (UpArrowImage.Height + DownArrowImage.Height);
            float thumbHeight = (float)this.LargeChange / (float)this.Maximum * nTrackHeight;
            int nThumbHeight = (int)thumbHeight;
            if (nThumbHeight > nTrackHeight)
            {
                nThumbHeight = nTrackHeight;
                thumbHeight = nTrackHeight;
            }
            if (nThumbHeight < CustomScrollbar.kThumbDefaultHeight)
            {
                nThumbHeight = CustomScrollbar.kThumbDefaultHeight;
                thumbHeight = CustomScrollbar.kThumbDefaultHeight;
            }

            int nTop = moThumbTop;
            nTop += UpArrowImage.Height;
            Rectangle thumbRectangle = new Rectangle(
                new Point(0   , nTop),
                new Size(ThumbMiddleImage.Width, nThumbHeight)
            );

            Rectangle upArrowRectangle = new Rectangle(
                new Point(1, 0),
                new Size(UpArrowImage.Width, UpArrowImage.Height)
            );

            // The down arrow rectangle starts at the bottom of the track and takes the up arrow
            // image's size.
            Rectangle downArrowRectangle = new Rectangle(
                new Point(1, UpArrowImage.Height + nTrackHeight),
                new Size(UpArrowImage.Width, UpArrowImage.Height)
            );


            // All press and hover flags are cleared first; only the branch that matches below sets
            // any of them again.
            moThumbDown = false;
            moMouseDownOnUpArrow = 
            moMouseDownOnDownArrow =
            moMouseOnUpArrow =
            moMouseOnDownArrow = false;
                
            if (thumbRectangle.Contains(pos))
            {
                // Records where within the thumb the press landed, so that MoveThumb can keep that
                // offset.
                mnClickPoint = pos.Y - nTop;
                ThumbMiddleImage = Resources.launcher_scrollbar_thumb_over;
                moThumbDown = true;
            }
            else if(upArrowRectangle.Contains(pos))
            {
                moMouseOnUpArrow = moMouseDownOnUpArrow = true;
                UpArrowImage = Resources.launcher_scrollbar_btn_up_down;
                
                // scroll our view
                MoveThumbByOffset(nTrackHeight, nThumbHeight , -1);

                // start our timer
                moMousePressTimer.Enabled = true;
            }
            else if (downArrowRectangle.Contains(pos))
            {
                moMouseOnDownArrow = moMouseDownOnDownArrow = true;
                DownArrowImage = Resources.launcher_scrollbar_btn_dwn_down;

                // scroll our view
                MoveThumbByOffset(nTrackHeight, nThumbHeight, 1);
                
                // start our timer
                moMousePressTimer.Enabled = true;
            }
            else
            {
                // A press on the empty track pages three steps, 3 × 67 = 201 units of Value,
                // toward the side of the thumb's middle that was clicked; a press exactly at the
                // middle pages up.
                int nThumbMiddle = thumbRectangle.Top + thumbRectangle.Height / 2;

                // if thumb is above middle then Page Up, else Page Down
                int diff = e.Y - nThumbMiddle;
                if (diff > 0)
                {
                    MoveThumbByOffset(nTrackHeight, nThumbHeight, 3);
                }
                else
                {
                    MoveThumbByOffset(nTrackHeight,nThumbHeight,-3);
                }

            }
        }


        private void MoveThumbByOffset(int nTrackHeight, int nThumbHeight, int val)
        {
            // Nothing moves when the content fits (Maximum − Minimum ≤ LargeChange) or when the
            // track has no room for the thumb to travel.
            int nValidRange = this.Maximum - this.Minimum - LargeChange;
            int nValidTrackHeight = nTrackHeight - nThumbHeight;
            if (nValidRange <= 0 || nValidTrackHeight <= 0)
                return;

            int offset = val * kContentItemHeight;
            int newValue = moValue + offset;
            // Value is clamped to the range Minimum to Maximum − LargeChange. Example: Value 150
            // with Maximum 200, LargeChange 10 and a +67 step gives 217, which is pinned to 190.
            if (newValue < this.Minimum)
            {
                moValue = Minimum;
            }
            else if (newValue > (Maximum - LargeChange))
            {
                moValue = Maximum - LargeChange;
            }
            else
            {
                moValue = newValue;
            }

            // moThumbTop is derived from the clamped Value and rounded up, so any Value above
            // Minimum puts the thumb at least one pixel down.
            moThumbTop = (int) System.Math.Ceiling( (double)((float)(moValue - Minimum) * (float)nValidTrackHeight / nValidRange) ); 


            // Scroll is raised even when Value was already at its limit and did not change.
            if (moOnScroll != null)
                moOnScroll(this, new EventArgs());

            Invalidate();
        }


        private void CustomScrollbar_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // The repeat timer stops on any release, wherever the pointer is.
            moMousePressTimer.Enabled = false;
            if (moThumbDown)
            {
                ThumbMiddleImage = Resources.launcher_scrollbar_thumb;
            }
            
            moThumbDown = false;
            moThumbDragging = false;
            moMouseDownOnUpArrow = moMouseDownOnDownArrow = false;

            // Each arrow returns to its hover image if the pointer is still flagged over it, and
            // otherwise to its normal image.
            UpArrowImage = moMouseOnUpArrow ? Resources.launcher_scrollbar_btn_up_over : Resources.launcher_scrollbar_btn_up;
            DownArrowImage = moMouseOnDownArrow ? Resources.launcher_scrollbar_btn_dwn_over : Resources.launcher_scrollbar_btn_dwn;
        }

        public void CustomScrollbar_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // A negative Delta, from the wheel turned toward the user, gives a positive direction,
            // which scrolls down.
            int dir = -e.Delta;

            if (dir == 0)
                return;

            int nTrackHeight = this.Height - (UpArrowImage.Height + DownArrowImage.Height);
            float thumbHeight = (float)this.LargeChange / (float)this.Maximum * nTrackHeight;
            int nThumbHeight = (int)thumbHeight;
            if (nThumbHeight > nTrackHeight)
            {
                nThumbHeight = nTrackHeight;
                thumbHeight = nTrackHeight;
            }
            if (nThumbHeight < CustomScrollbar.kThumbDefaultHeight)
            {
                nThumbHeight = CustomScrollbar.kThumbDefaultHeight;
                thumbHeight = CustomScrollbar.kThumbDefaultHeight;
            }

            int nValidRange = this.Maximum - this.Minimum - LargeChange; // max scrolling value
            int nValidTrackHeight = nTrackHeight - nThumbHeight;        // max scrolling space

            // Guards the divisions by nValidTrackHeight and nValidRange below.
            if (nValidTrackHeight <= 0 || nValidRange <= 0)
                return;

            // A notch of 120 Delta counts as MouseWheelScrollLines lines; the font size turns
            // lines into value units, and the track-to-range ratio then turns those units into
            // pixels.
            float fLine = -e.Delta * SystemInformation.MouseWheelScrollLines / 120f;
            
            // Example: one notch down with 3 lines and an 8.25 font size gives 24.75 units; times
            // 204 / 90 this rounds to 56 pixels.
            int offset = Convert.ToInt32(fLine * this.Font.Size * ((float)nValidTrackHeight / (float)nValidRange));
            // Rounding can give zero for a small delta, so a one-pixel step in the wheel's
            // direction is forced and a notch always moves the thumb or presses it against an end.
            if (offset == 0)
            {
                if (dir > 0)
                    offset = 1;
                else
                    offset = -1;
            }



            if (nValidRange > 0 && nValidTrackHeight > 0)
            {
                // figure out range
                if (moThumbTop + offset < 0)
                {
                    moThumbTop = 0;
                }
                else if (moThumbTop + offset > nValidTrackHeight)
                {
                    moThumbTop = nValidTrackHeight;
                }
                else
                {
                    moThumbTop += offset;
                }

                // Unlike the arrow path, the wheel moves the thumb in pixels first and then
                // derives Value from it, truncating toward zero.
                float percentValidTrack = (float)moThumbTop / (float)nValidTrackHeight;
                // Example: thumb top 56 on a 204 px track with Minimum 0, Maximum 100 and
                // LargeChange 10 gives 56 / 204 × 90 = 24.7, so Value becomes 24.
                float legalValue = this.Minimum + percentValidTrack * nValidRange;


                // update our value
                moValue = (int)legalValue;

                if(moOnScroll != null)
                    moOnScroll(this, new EventArgs());

                this.Invalidate();
            }

        }

        /// <summary>
        /// Follows a drag: y is the pointer's client y, and subtracting the up arrow height and the
        /// press offset gives the new thumb top, which is clamped to the free track.
        /// </summary>
        private void MoveThumb(int y)
        {
            int nValidRange = this.Maximum - this.Minimum;
            int nTrackHeight = this.Height - (UpArrowImage.Height + DownArrowImage.Height);
            float thumbHeight = (float)this.LargeChange / (float)this.Maximum * nTrackHeight;
            int nThumbHeight = (int)thumbHeight;
            if (nThumbHeight > nTrackHeight)
            {
                nThumbHeight = nTrackHeight;
                thumbHeight = nTrackHeight;
            }
            if (nThumbHeight < CustomScrollbar.kThumbDefaultHeight)
            {
                nThumbHeight = CustomScrollbar.kThumbDefaultHeight;
                thumbHeight = CustomScrollbar.kThumbDefaultHeight;
            }

            int nValidTrackHeight = nTrackHeight - nThumbHeight;
            if (moThumbDown && nValidRange > 0 && nValidTrackHeight > 0)
            {

                int topPos = y - (UpArrowImage.Height + mnClickPoint);
                
                // cap the thumbposition if it goes past the edges of the track
                if (topPos < 0)
                {
                    moThumbTop = topPos = 0;   // it's above the top edge
                }
                else if (topPos > nValidTrackHeight)
                {
                    moThumbTop = topPos = nValidTrackHeight; // its beyond the bottom edge
                }
                else
                {
                    moThumbTop = y - (UpArrowImage.Height + mnClickPoint);
                }

                float percentValidTrack = (float)moThumbTop / (float)nValidTrackHeight;
                // Example: with a 204 px free track and a 90 unit range, a thumb top of 102 gives
                // Value 45.
                float legalValue = this.Minimum + percentValidTrack * (this.Maximum - this.Minimum - this.LargeChange);

                moValue = (int)legalValue;

                // DoEvents lets pending messages, paints included, run during the drag. MoveThumb
                // raises no Scroll itself; MouseMove raises it after this method returns.
                Application.DoEvents();
                this.Invalidate();
            }
        }


        private void CustomScrollbar_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {

            if (moThumbDown)
            {
                // The first move after a thumb press starts the drag, and the flag stays set until
                // MouseUp.
                moThumbDragging = true;
            }
            
            if (moThumbDragging)
            {
                MoveThumb(e.Y);
            }

            Point pos = PointToClient(Control.MousePosition);

            // If not moving the thumb
            if (!moThumbDown && !moThumbDragging && !moMouseDownOnUpArrow &&  !moMouseDownOnDownArrow)
            {
                // Hover images change only while no press is in progress, so a held arrow keeps
                // its pressed image and its flags.
                int nThumbHeight = GetSpanHeight();
                int nTop = moThumbTop;
                nTop += UpArrowImage.Height;
                Rectangle thumbRectangle = new Rectangle(0, nTop, this.Width, nThumbHeight);
                ThumbMiddleImage = thumbRectangle.Contains(pos) ? Resources.launcher_scrollbar_thumb_over : Resources.launcher_scrollbar_thumb;

               	 //Up arrow over state
				Rectangle upArrowRectangle = new Rectangle(
					new Point(1, 0),
					new Size(UpArrowImage.Width, UpArrowImage.Height)
				);

				if (upArrowRectangle.Contains(pos))
				{
					UpArrowImage = Resources.launcher_scrollbar_btn_up_over;
					moMouseOnUpArrow = true;
				}
				else
				{
					UpArrowImage = Resources.launcher_scrollbar_btn_up;
					moMouseOnUpArrow = false;
				}

				// Down arrow over state
				int nTrackHeight = this.Height - (UpArrowImage.Height + DownArrowImage.Height);

				Rectangle downArrowRectangle = new Rectangle(
					new Point(1, UpArrowImage.Height + nTrackHeight),
					new Size(UpArrowImage.Width, UpArrowImage.Height)
				);

				if (downArrowRectangle.Contains(pos))
				{
					DownArrowImage = Resources.launcher_scrollbar_btn_dwn_over;
					moMouseOnDownArrow = true;
				}
				else
				{
					DownArrowImage = Resources.launcher_scrollbar_btn_dwn;
					moMouseOnDownArrow = false;
				}

            }

            // Scroll is raised on every move during a drag, even when the thumb did not move.
            if (moThumbDragging && moOnScroll != null)
            {
                moOnScroll(this, new EventArgs());
            }
        }

        /// <summary>
        /// Leaving the control clears the hover image and flag of each arrow that is not being
        /// held; a held arrow keeps its pressed image and flag, so the repeat timer keeps stepping.
        /// </summary>
        private void CustomScrollbar_MouseLeave(object sender, System.EventArgs e)
        {

            // If not moving the thumb
            if (!moThumbDown)
            {
                Point pos = PointToClient(Control.MousePosition);
                int nThumbHeight = GetSpanHeight();
                int nTop = moThumbTop;
                nTop += UpArrowImage.Height;
                Rectangle thumbRectangle = new Rectangle(0, nTop, this.Width, nThumbHeight);
                // The thumb image is reset only when the pointer is outside the thumb rectangle.
                if (!thumbRectangle.Contains(pos))
                {
                    ThumbMiddleImage = Resources.launcher_scrollbar_thumb;
                }
            }
            if (!moMouseDownOnUpArrow)
            {
                UpArrowImage = Resources.launcher_scrollbar_btn_up;
                moMouseOnUpArrow = false;
                
            }

            // The mouse was on the Down Arrow and the button was released outside the scrollbar
            if (!moMouseDownOnDownArrow)
            {
                DownArrowImage = Resources.launcher_scrollbar_btn_dwn;
                moMouseOnDownArrow = false;
            }
        }

        /// <summary>
        /// Entering sets the hover image of whichever part lies under the pointer; if that part is
        /// the thumb, the method returns before the arrows are checked.
        /// </summary>
        private void CustomScrollbar_MouseEnter(object sender, EventArgs e)
        {
            // If not moving the thumb
            if (!moThumbDown)
            {
                Point pos = PointToClient(Control.MousePosition);
                int nThumbHeight = GetSpanHeight();
                int nTop = moThumbTop;
                nTop += UpArrowImage.Height;
                Rectangle thumbRectangle = new Rectangle(0, nTop, this.Width, nThumbHeight);
                if (thumbRectangle.Contains(pos))
                {
                    ThumbMiddleImage = Resources.launcher_scrollbar_thumb_over;
                    return;
                }
				else if (!moMouseOnUpArrow && !moMouseDownOnUpArrow)
				{
					//Up arrow over state
					Rectangle upArrowRectangle = new Rectangle(
						new Point(1, 0),
						new Size(UpArrowImage.Width, UpArrowImage.Height)
					);

					if (upArrowRectangle.Contains(pos))
					{
						UpArrowImage = Resources.launcher_scrollbar_btn_up_over;
					}
				}

				if (!moMouseOnDownArrow && !moMouseDownOnDownArrow)
				{
					// Down arrow over state
					int nTrackHeight = this.Height - (UpArrowImage.Height + DownArrowImage.Height);
					Rectangle downArrowRectangle = new Rectangle(
						new Point(1, UpArrowImage.Height + nTrackHeight),
						new Size(UpArrowImage.Width, UpArrowImage.Height)
					);

					if (downArrowRectangle.Contains(pos))
					{
						DownArrowImage = Resources.launcher_scrollbar_btn_dwn_over;
					}
				}

                // This line runs only when the pointer is not on the thumb, so the thumb shows its
                // normal image.
                ThumbMiddleImage = Resources.launcher_scrollbar_thumb;
            }
        }

    }

}
