/*
 * Answers RzMessageBox's blocking Show calls by starting, before each call, a WinForms timer that
 * finds the open box and acts on it. _answered keeps the last box handled, so assertions on
 * DialogResult and ClientSize can run after Show returns. The pending-box test instead closes a
 * box that was not shown modally, from a worker thread through ControlExtensions.Invoke.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

using Ixtelin.Daltevia.Common;
using Ixtelin.InGame;
using Xunit;

namespace Ixtelin.Tests
{
    public class RzMessageBoxTests
    {
        /// <summary>
        /// Windows message number for a key press; it is passed straight to PreProcessMessage so
        /// the box's key handling runs without real input.
        /// </summary>
        private const int WM_KEYDOWN = 0x0100;

        private RzMessageBox _answered;

        /// <summary>
        /// Starts a timer that hands the next open box to answer. A box still open on the tick
        /// after is cancelled, so a box that ignores the answer fails the test instead of hanging.
        /// </summary>
        private void WhenOpen(Action<RzMessageBox> answer)
        {
            RzMessageBox answered = null;
            // A Forms timer ticks on the thread that pumps its messages, which is the modal loop
            // of the Show call, so the tick handler can touch the box directly.
            var timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += (sender, e) =>
            {
                if (answered == null)
                {
                    // Ticks that come before the box appears find nothing and try again 200 ms
                    // later.
                    answered = Application.OpenForms.OfType<RzMessageBox>().FirstOrDefault(box => box.Visible);
                    if (answered != null)
                    {
                        _answered = answered;
                        answer(answered);
                    }
                }
                else
                {
                    // Second tick after the answer: the timer stops either way, so each WhenOpen
                    // call handles at most one box.
                    timer.Stop();
                    if (answered.Visible)
                    {
                        answered.Cancel();
                    }
                }
            };
            timer.Start();
        }

        private void Press(Keys key)
        {
            WhenOpen(box =>
            {
                // The key code travels in WParam, as in a real key-down message, and LParam is
                // zero.
                Message msg = Message.Create(box.Handle, WM_KEYDOWN, (IntPtr)key, IntPtr.Zero);
                box.PreProcessMessage(ref msg);
            });
        }

        [Fact]
        public void KeysAnswerTheBox()
        {
            Press(Keys.Y);
            // Press is set up first because ShowYESNO blocks until the box closes.
            Assert.True(RzMessageBox.ShowYESNO("Keep?"));

            Press(Keys.N);
            Assert.False(RzMessageBox.ShowYESNO("Keep?"));
            Assert.Equal(DialogResult.No, _answered.DialogResult);

            Press(Keys.Return);
            // Return answers an OK box, and its DialogResult becomes OK.
            RzMessageBox.ShowOK("Done");
            Assert.Equal(DialogResult.OK, _answered.DialogResult);
        }

        [Fact]
        public void BoxesShowTheirLabelsInTheDesignedSize()
        {
            string[] labels = null;
            Action<RzMessageBox> readLabels = box =>
            {
                labels = box.Controls.OfType<ButtonExImageB>().Select(button => button.Text).ToArray();
                box.Cancel();
            };

            WhenOpen(readLabels);
            RzMessageBox.ShowYESNO("Keep?");
            // Labels are read in Controls order, which lists No before Yes; the custom labels
            // below keep the same order.
            Assert.Equal(new[] { "No", "Yes" }, labels);
            // 379x322 is the client size the test expects for a YES/NO box.
            Assert.Equal(new System.Drawing.Size(379, 322), _answered.ClientSize);

            WhenOpen(readLabels);
            RzMessageBox.ShowButtons("A long text", "Install", "Later");
            Assert.Equal(new[] { "Later", "Install" }, labels);
        }

        [Fact]
        public void PendingBoxIsClosedFromAnotherThread()
        {
            // ShowPending returns a box that is already visible, without blocking.
            RzMessageBox box = RzMessageBox.ShowPending("Working");
            Assert.True(box.Visible);

            var worker = new Thread(() => ControlExtensions.Invoke(box, () => box.Cancel()));
            worker.Start();
            // Waits in 10 ms steps and pumps messages in between, so this thread keeps handling
            // anything sent to the box while the worker runs.
            while (!worker.Join(10))
            {
                Application.DoEvents();
            }

            Assert.Equal(DialogResult.Cancel, box.DialogResult);
            Assert.False(box.Visible);
        }
    }
}
