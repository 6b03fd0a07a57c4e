// Stand-in for AutoCAD's file dialog (not AutoCAD): as on AutoCAD's command line, it writes
// its title and reads the file names, separated by ';', from a line of standard input.
using System;
using System.Linq;
using System.Windows.Forms;

namespace Autodesk.AutoCAD.Windows
{
    public class OpenFileDialog
    {
        private readonly string title;

        private string[] filenames = new string[0];

        public OpenFileDialog(string title, string defaultName, string extension, string dialogName, OpenFileDialogFlags flags)
        {
            this.title = title;
        }

        [Flags]
        public enum OpenFileDialogFlags
        {
            AllowMultiple = 0x1000
        }

        public DialogResult ShowDialog()
        {
            Console.Write(title + ": ");
            string answer = Console.ReadLine();
            if (string.IsNullOrWhiteSpace(answer))
            {
                return DialogResult.Cancel;
            }
            filenames = answer.Split(';').Select(name => name.Trim()).Where(name => name != "").ToArray();
            return DialogResult.OK;
        }

        public string[] GetFilenames()
        {
            return filenames;
        }
    }
}
