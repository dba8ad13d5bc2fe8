// SelectLanguageForm.Dispose.cs

using System;
using System.Drawing;
using System.Windows.Forms;

namespace EasySetOwner {
	public partial class SelectLanguageForm : System.Windows.Forms.Form {
        /// <summary>
        /// Adds nothing of its own; base.Dispose frees the form and its child controls.
        /// </summary>
        protected override void Dispose(bool disposing) {
            base.Dispose(disposing);
        }
    }
}
