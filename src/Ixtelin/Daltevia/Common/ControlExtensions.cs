/*
 * Lets a plain lambda or Action run through a control's Invoke.
 */
using System;
using System.Windows.Forms;

namespace Ixtelin.Daltevia.Common {
	public static class ControlExtensions {
		public static void Invoke(this Control control, Action action) {
			control.Invoke(action);
		}
	}
}
