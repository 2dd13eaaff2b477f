/*
 * Static entry points build a borderless, centered message window, choose its buttons by dialog
 * type, show it modally and reduce the outcome to true only when Yes was chosen. ShowPending shows
 * the window without blocking and returns it, so the caller closes it later, for example through
 * Cancel. Initialize lays out either a read-only scrolling TextBox or a large centered Label, and
 * the Add*Button methods place buttons in the lower-right footer. The dialogType field is set
 * after construction and read by ProcessCmdKey, which turns Return, Y, N and Escape into dialog
 * results.
 */
using Ixtelin.InGame;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using Ixtelin.Core;

namespace Ixtelin.Daltevia.Common
{
    public class RzMessageBox : RzUtilWin
    {
        private Label msgBoxL;
        /// <summary>
        /// Only one of msgBoxL and msgBoxT is created per instance, chosen by the scroller flag in
        /// Initialize.
        /// </summary>
        private TextBox msgBoxT;

        private ButtonExImageB yesButton;
        /// <summary>
        /// Holds the No button in a Yes/No dialog and the single button in an OK dialog;
        /// AddYesNoButtons positions the Yes button relative to it.
        /// </summary>
        private ButtonExImageB noOKButton;

        /// <summary>
        /// Assigned by the factory methods after the constructor runs and read by ProcessCmdKey to
        /// decide which keys to intercept.
        /// </summary>
        private RzDialogType dialogType;
        private enum RzDialogType
        {
            RzOKDialog,
            RzYESNODialog
        }

        /// <summary>
        /// Layout margins in pixels are caption 30, header 20 and footer 47; together they size the
        /// text area and place the buttons inside the footer.
        /// </summary>
        private const int DEFAULT_CAPTION_HEIGHT = 20 + 10;
        private const int DEFAULT_HEADER_HEIGHT = 20;
        private const int DEFAULT_FOOTER_HEIGHT = 30 + 20 - 3;

        /////////////////////////////////////////////////////////////////////////////////////////
        //  API
        /////////////////////////////////////////////////////////////////////////////////////////
        public static void ShowOK(string msg)
        {
            ShowOK(msg, false);
        }

        public static void ShowOK(string msg, bool sizeable)
        {
            ShowOK(msg, sizeable, false);
        }

        public static void ShowOK(string msg, bool sizeable, bool scroller)
        {
            ShowDialog(RzDialogType.RzOKDialog, msg, sizeable, scroller);
        }

        public static bool ShowYESNO(string msg)
        {
            return ShowYESNO(msg, false);
        }

        public static bool ShowYESNO(string msg, bool sizeable)
        {
            return ShowYESNO(msg, sizeable, false);
        }

        public static bool ShowYESNO(string msg, bool sizeable, bool scroller)
        {
            return ShowDialog(RzDialogType.RzYESNODialog, msg, sizeable, scroller);
        }

        public static bool ShowButtons(string msg, string buttonYes, string buttonNo)
        {
            return ShowDialog(RzDialogType.RzYESNODialog, msg, true, true, buttonYes, buttonNo);
        }

        /// <summary>
        /// Lets a caller close a box shown by ShowPending; the result is set to Cancel before
        /// closing, and that same value is returned.
        /// </summary>
        public DialogResult Cancel()
        {
            DialogResult = DialogResult.Cancel;

            Close();

            return DialogResult;
        }

        /// <summary>
        /// Unlike the modal paths, this shows the box without blocking and hands it back, so the
        /// caller owns it and must close it; its single button is labelled Update!.
        /// </summary>
        public static RzMessageBox ShowPending(string message)
        {
            var msgbox = new RzMessageBox(message, false, false);
            msgbox.dialogType = RzMessageBox.RzDialogType.RzOKDialog;
            msgbox.AddOKButton("Update!");
            msgbox.Show();

            return msgbox;
        }

        /// <summary>
        /// Only a Yes result maps to true: an OK dialog closed with OK or Return yields false, and
        /// a Yes/No dialog yields false for No, Escape or closing the window. Null labels fall back
        /// to OK, Yes and No.
        /// </summary>
        private static bool ShowDialog(RzDialogType dlogType, string msg, bool sizeable, bool scroller,
                                string buttonYes = null, string buttonNo = null)
        {
            var msgbox = new RzMessageBox(msg, sizeable, scroller);

            msgbox.dialogType = dlogType;
            switch (dlogType)
            {
                case RzDialogType.RzOKDialog:
                    {
                        msgbox.AddOKButton(buttonYes ?? "OK");
                    }
                    break;

                case RzDialogType.RzYESNODialog:
                    {
                        msgbox.AddYesNoButtons(buttonYes ?? "Yes", buttonNo ?? "No");
                    }
                    break;
            }
            
            // Blocks until the form closes; in a modal form, assigning DialogResult from a button
            // or key handler is what closes it.
            DialogResult result = msgbox.ShowDialog();

            bool ok = (DialogResult.Yes == result);
            msgbox.Dispose(); // a modal form is not disposed when it closes
            msgbox = null; // let our dialog go

            return ok;
        }

        /////////////////////////////////////////////////////////////////////////////////////////
        //  CTOR
        /////////////////////////////////////////////////////////////////////////////////////////
        private RzMessageBox(string msg)
        {
            Initialize(msg, false, false);
        }

        private RzMessageBox(string msg, bool sizeable, bool scroller)
        {
            Initialize(msg, sizeable, scroller);
        }

        /////////////////////////////////////////////////////////////////////////////////////////
        //  Initializer
        /////////////////////////////////////////////////////////////////////////////////////////
        private void Initialize(string msg, bool sizeable, bool scroller)
        {
            InitializeComponent();

            FormStyle = RzUtilWin.CoreFormStyle.Borderless;
            IsCaptionVisible = false;
            IsSizeable = sizeable;
            IsGripperVisible = IsSizeable;
            StartPosition = FormStartPosition.CenterScreen;

            // The window icon comes from the file of the assembly running this code, with its
            // CodeBase URI turned into a local path.
            string executingAssemblyPath = new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath;
            base.Icon = System.Drawing.Icon.ExtractAssociatedIcon(executingAssemblyPath);

            // Layout is suspended while the text control is added and resumed at the end, so the
            // form is laid out once.
            SuspendLayout();

            if (scroller) // Scrollable text area
            {
                msgBoxT = new TextBox();
                msgBoxT.ReadOnly = true;
                msgBoxT.Multiline = true;

                msgBoxT.Text = msg;
                // These settings leave nothing selected and put the caret at the start of the
                // read-only text.
                msgBoxT.SelectedText = "";
                msgBoxT.SelectionStart = 0;
                msgBoxT.SelectionLength = 0;
                msgBoxT.Cursor = null;

                msgBoxT.BackColor = Color.Black;
                msgBoxT.ForeColor = Color.White;
                msgBoxT.BorderStyle = BorderStyle.FixedSingle;
                // Anchoring all four sides makes the text area grow and shrink with the form when
                // it is sizeable.
                msgBoxT.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                // If the client area is still the 379 by 322 set in InitializeComponent, this
                // gives a width of 359 and a height of 322 - 20 - 20 - 47 - 30 = 205, placed at
                // (10, 60).
                msgBoxT.Size = new Size(ClientSize.Width - DEFAULT_HEADER_HEIGHT,
                    ClientSize.Height - DEFAULT_HEADER_HEIGHT - DEFAULT_HEADER_HEIGHT - DEFAULT_FOOTER_HEIGHT - DEFAULT_CAPTION_HEIGHT);
                msgBoxT.Location = new Point(10, 60);
                msgBoxT.TextAlign = HorizontalAlignment.Left;
                msgBoxT.ScrollBars = ScrollBars.Vertical;

                Controls.Add(msgBoxT);
            }
            else // static text area
            {
                msgBoxL = new Label();
                msgBoxL.Text = msg;

                msgBoxL.BackColor = Color.Black;
                msgBoxL.ForeColor = Color.White;
                msgBoxL.BorderStyle = BorderStyle.FixedSingle;
                msgBoxL.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                msgBoxL.Size = new Size(ClientSize.Width - DEFAULT_HEADER_HEIGHT,
                    ClientSize.Height - DEFAULT_HEADER_HEIGHT - DEFAULT_HEADER_HEIGHT - DEFAULT_FOOTER_HEIGHT - DEFAULT_CAPTION_HEIGHT);
                msgBoxL.Location = new Point(10, 60);
                msgBoxL.TextAlign = ContentAlignment.MiddleCenter;
                // Keeps the default font's family, style and unit and only raises the size to 14.
                msgBoxL.Font = new Font(msgBoxL.Font.Name, 14, msgBoxL.Font.Style, msgBoxL.Font.Unit);

                Controls.Add(msgBoxL);
            }

            ResumeLayout();
        }

        /////////////////////////////////////////////////////////////////////////////////////////
        //  Buttons
        /////////////////////////////////////////////////////////////////////////////////////////
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // KeyCode drops the modifier bits, so Ctrl+Y or Shift+N are treated the same as Y or
            // N.
            KeyEventArgs kea = new KeyEventArgs(keyData);

            bool hasBeenHandled = false;

            // A handled key sets DialogResult, which closes a modal box; returning true stops any
            // further processing of that key.
            switch (dialogType)
            {
                case RzDialogType.RzOKDialog:
                    {
                        if (kea.KeyCode == Keys.Return)
                        {
                            DialogResult = DialogResult.OK;
                            hasBeenHandled = true;
                        }
                    }
                    break;

                case RzDialogType.RzYESNODialog:
                    {
                        // Return counts as Yes, so pressing Enter in a Yes/No box confirms it.
                        if ((kea.KeyCode == Keys.Return) || (kea.KeyCode == Keys.Y))
                        {
                            DialogResult = DialogResult.Yes;
                            hasBeenHandled = true;
                        }
                        if ((kea.KeyCode == Keys.Escape) || (kea.KeyCode == Keys.Cancel))
                        {
                            DialogResult = DialogResult.Cancel;
                            hasBeenHandled = true;
                        }
                        if (kea.KeyCode == Keys.N)
                        {
                            DialogResult = DialogResult.No;
                            hasBeenHandled = true;
                        }
                    }
                    break;
            }

            // Keys this dialog does not map, including Escape in an OK dialog, go to the base
            // form's handling.
            if (hasBeenHandled == false)
            {
                hasBeenHandled = base.ProcessCmdKey(ref msg, keyData);
            }

            return hasBeenHandled;
        }

        private void AddYesNoButtons(string buttonYes = "Yes", string buttonNo = "No")
        {
            // The No button is added first because the Yes button is placed 8 pixels to its left.
            yesButton = new ButtonExImageB();

            AddNoButton(buttonNo);

            yesButton.Text = buttonYes;
            yesButton.ForeColor = Color.White;

            // The vertical position centers the button in the 47-pixel footer; for example, a
            // 23-pixel-high button with a client height of 322 sits at 322 - (47 + 23) / 2 = 287.
            yesButton.Location = new Point(noOKButton.Left - yesButton.Width - 8, ClientSize.Height - (DEFAULT_FOOTER_HEIGHT + yesButton.Height) / 2);
            // Bottom and right anchoring keeps both buttons in the lower-right corner when the
            // form is resized.
            yesButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

            yesButton.MouseClick += new MouseEventHandler(yesButton_Click);

            Controls.Add(yesButton);
        }

        private void AddNoButton(string buttonNo = "No")
        {
            noOKButton = new ButtonExImageB();
            noOKButton.Text = buttonNo;
            noOKButton.ForeColor = Color.White;

            // Sits 10 pixels from the right edge, the same spot AddOKButton uses for the OK
            // button.
            noOKButton.Location = new Point(ClientSize.Width - noOKButton.Width - 10, ClientSize.Height - (DEFAULT_FOOTER_HEIGHT + noOKButton.Height) / 2);
            noOKButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

            noOKButton.MouseClick += new MouseEventHandler(noButton_Click);

            Controls.Add(noOKButton);
        }

        private void AddOKButton(string buttonText = "OK")
        {
            noOKButton = new ButtonExImageB();
            noOKButton.Text = buttonText;
            noOKButton.ForeColor = Color.White;

            noOKButton.Location = new Point(ClientSize.Width - noOKButton.Width - 10, ClientSize.Height - (DEFAULT_FOOTER_HEIGHT + noOKButton.Height) / 2);
            noOKButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

            noOKButton.MouseClick += new MouseEventHandler(okButton_Click);

            Controls.Add(noOKButton);
        }

        /// <summary>
        /// The button handlers only set DialogResult; in a modal box that alone closes the form, so
        /// no explicit Close is needed.
        /// </summary>
        void okButton_Click(object sender, MouseEventArgs e)
        {
            DialogResult = DialogResult.OK;
        }


        void noButton_Click(object sender, MouseEventArgs e)
        {
            DialogResult = DialogResult.No;
        }

        void yesButton_Click(object sender, MouseEventArgs e)
        {
            DialogResult = DialogResult.Yes;
        }

        private void InitializeComponent()
        {
            SuspendLayout(); 
            AutoScaleDimensions = new SizeF(8f, 16f);
            ClientSize = new Size(379, 322);
            Name = "RzMessageBox";

            #region Events
            
            Activated += new EventHandler(RzMessageBox_Activated);
            Deactivate +=  new EventHandler(RzMessageBox_Deactivate);
            Load +=  new EventHandler(RzMessageBox_Load);
            Validating += new System.ComponentModel.CancelEventHandler(RzMessageBox_Validating);
            Validated +=  new EventHandler(RzMessageBox_Validated);
            
            #endregion

            ResumeLayout(false);
        } 

        #region Events

        /// <summary>
        /// Load and Activated both repaint the form together with all of its child controls.
        /// </summary>
        private void RzMessageBox_Load(object sender, EventArgs e)
        {
            Invalidate(true);
        }

        private void RzMessageBox_Activated(object sender, EventArgs e)
        {
            Invalidate(true);
        }

        void RzMessageBox_Deactivate(object sender, EventArgs e)
        {
        }

        void RzMessageBox_Validated(object sender, EventArgs e)
        {
        }

        void RzMessageBox_Validating(object sender, CancelEventArgs e)
        {
        }

        #endregion
    }
}
