using System;
using System.Windows.Forms;
using System.Reflection;

using DICOMViewer.UI;
using DICOMViewer.Properties;

namespace DICOMViewer {
    public partial class AboutBox : SplashForm {
        public AboutBox() {
            InitializeComponent();
            string bit = "for 64 Bit Windows";
            // At least four dot-separated parts are needed. A shorter version string throws
            // IndexOutOfRangeException at ver[3].
            string[] ver = Application.ProductVersion.Split(new char[] { '.' });
            version.Text = string.Format("Ver. {0}.{1}.{2}  Rev. {3}{4}\n{5}",
                ver[0], ver[1], ver[2], ver[3], Application.ProductName.EndsWith("*") ? "*" : "", bit);
            Assembly a = Assembly.GetExecutingAssembly();
            foreach (Attribute attr in a.GetCustomAttributes(true)) {
                if (attr.GetType() == typeof(AssemblyCopyrightAttribute)) {
                    copyright.Text = ((AssemblyCopyrightAttribute)attr).Copyright;
                }
            }
        }

        private void OnClose(object sender, EventArgs e) {
            this.Close();
        }
    }
}
