using System.ComponentModel;
using System.Windows.Forms;

#pragma warning disable 1591

namespace DICOMViewer.UI {
    public partial class ImageView : Control {
        private IContainer components;

        /// <summary>
        /// The components container is only disposed on an explicit Dispose, never from the
        /// finalizer path. The base is always called.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            components = new Container();
        }
    }
}
