// Stand-in for HartleyCF's file picker for the Compact Framework: hands on to Windows Forms'
// OpenFileDialog.
using System.Windows.Forms;

namespace HartleyCF
{
    public class OpenFileDlg
    {
        public string FileName { get; private set; }

        public DialogResult ShowDialog()
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                DialogResult result = dialog.ShowDialog();
                FileName = dialog.FileName;
                return result;
            }
        }
    }
}
