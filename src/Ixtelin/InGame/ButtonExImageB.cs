using System.Drawing;
using System.Windows.Forms;

namespace Ixtelin.InGame
{
    /// <summary>
    /// Flat button of the dark dialogs, 30 pixels high. Its image art is not part of the library,
    /// so it shows no image: a blank placeholder behind its text.
    /// </summary>
    public class ButtonExImageB : Button
    {
        public ButtonExImageB()
        {
            FlatStyle = FlatStyle.Flat;
            BackColor = Color.FromArgb(48, 48, 48);
            Height = 30;
        }
    }
}
