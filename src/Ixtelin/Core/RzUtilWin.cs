/*
 * Turns a plain WinForms Form into a borderless dark window that paints its own caption strip and
 * size grip, and lets the user resize it by dragging from the bottom-right corner. OnMouseDown
 * starts a drag and records where it began, OnMouseMove sets Size from the offset since then, and
 * OnMouseUp ends it; the three handlers share the _isResizing flag and the start values. Property
 * setters and text changes call Invalidate so the painted parts follow the current state.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Ixtelin.Core
{
    /// <summary>
    /// Base form of the library's dark dialogs. Borderless, it draws its own caption strip and
    /// gripper, and resizes itself when the bottom-right corner is dragged.
    /// </summary>
    public class RzUtilWin : Form
    {
        public enum CoreFormStyle
        {
            Borderless
        }

        /// <summary>
        /// The strip is painted over the client area, not reserved from it, so controls placed in
        /// its top 30 pixels cover it.
        /// </summary>
        private const int CAPTION_HEIGHT = 30;
        /// <summary>
        /// Side of the square in the client area's bottom-right corner that both shows the grip and
        /// accepts a resize drag.
        /// </summary>
        private const int GRIPPER_SIZE = 16;

        private CoreFormStyle _formStyle;
        private bool _isCaptionVisible;
        private bool _isGripperVisible;

        // Screen position of the mouse and size of the form when a corner drag began.
        private bool _isResizing;
        private Point _resizeStartPoint;
        private Size _resizeStartSize;

        public RzUtilWin()
        {
            // Repaints the whole form on every resize, because the bounds of the grip and the
            // caption strip depend on ClientSize; without this, stale grip pixels stay behind.
            ResizeRedraw = true;
        }

        public CoreFormStyle FormStyle
        {
            get
            {
                return _formStyle;
            }
            set
            {
                // Any value assigned here, including the enum's only member, removes the system
                // border and applies the dark colours; the style itself is only stored.
                _formStyle = value;
                FormBorderStyle = FormBorderStyle.None;
                BackColor = Color.FromArgb(32, 32, 32);
                ForeColor = Color.White;
            }
        }

        /// <summary>
        /// When true, a strip at the top shows the form's Text.
        /// </summary>
        public bool IsCaptionVisible
        {
            get
            {
                return _isCaptionVisible;
            }
            set
            {
                _isCaptionVisible = value;
                // Invalidate makes OnPaint add or remove the strip at once, instead of waiting for
                // an unrelated repaint.
                Invalidate();
            }
        }

        /// <summary>
        /// When true, dragging the bottom-right corner resizes the form.
        /// </summary>
        public bool IsSizeable { get; set; }

        /// <summary>
        /// This only paints the grip; IsSizeable alone decides whether a drag resizes, so either
        /// can be on without the other.
        /// </summary>
        public bool IsGripperVisible
        {
            get
            {
                return _isGripperVisible;
            }
            set
            {
                _isGripperVisible = value;
                Invalidate();
            }
        }

        private Rectangle GripperBounds()
        {
            // Recomputed from ClientSize on each call, so painting and hit tests agree after a
            // resize; for example, a 400x300 client gives (384, 284, 16, 16).
            return new Rectangle(ClientSize.Width - GRIPPER_SIZE, ClientSize.Height - GRIPPER_SIZE, GRIPPER_SIZE, GRIPPER_SIZE);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            if (IsCaptionVisible)
            {
                Rectangle caption = new Rectangle(0, 0, ClientSize.Width, CAPTION_HEIGHT);
                using (Brush brush = new SolidBrush(Color.FromArgb(48, 48, 48)))
                {
                    e.Graphics.FillRectangle(brush, caption);
                }
                // Left-aligned and vertically centred in the strip, in ForeColor, which is white
                // once FormStyle has been set.
                TextRenderer.DrawText(e.Graphics, Text, Font, caption, ForeColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
            }

            if (IsGripperVisible)
            {
                ControlPaint.DrawSizeGrip(e.Graphics, BackColor, GripperBounds());
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            // The caption strip paints Text, so a new title needs a repaint.
            Invalidate();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            if (IsSizeable && e.Button == MouseButtons.Left && GripperBounds().Contains(e.Location))
            {
                _isResizing = true;
                // Screen coordinates and the starting Size fix the origin of the drag, so
                // OnMouseMove measures from them rather than from the previous move, and small
                // errors do not pile up.
                _resizeStartPoint = MousePosition;
                _resizeStartSize = Size;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (_isResizing)
            {
                Point now = MousePosition;
                // Example: a drag that starts at 400x300 with the mouse at (1000, 700) and moves
                // to (1050, 680) gives 450x280.
                Size = new Size(_resizeStartSize.Width + now.X - _resizeStartPoint.X,
                                _resizeStartSize.Height + now.Y - _resizeStartPoint.Y);
            }
            else
            {
                // The diagonal cursor shows only over the grip of a sizeable form; everywhere else
                // each move resets it to Default.
                Cursor = (IsSizeable && GripperBounds().Contains(e.Location)) ? Cursors.SizeNWSE : Cursors.Default;
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // Releasing any button ends the drag.
            _isResizing = false;
        }
    }
}
