/*
 * File helpers for report building. The existence checks tell the user through a message box and
 * return false, the copy verifies the source file and destination directory first, and a reader
 * returns a whole text file as one string.
 */
using System;
using System.Text;
using System.IO;
using System.Windows.Forms;

namespace WordReport
{
    class MakerUtil
    {
        public static bool FindFile(string file)
        {
            if (!File.Exists(file))
            {
                string text = String.Format(ConstText.get(TextId.FileNotFound), file);
                MessageBox.Show(text);
                return false;
            }
            return true;
        }

        public static bool FindDir(string file)
        {
            if (!Directory.Exists(file))
            {
                string text = String.Format(ConstText.get(TextId.DirNotFound), file);
                MessageBox.Show(text);
                return false;
            }
            return true;
        }

        public static string getDir(string file)
        {
            // The later of the last '/' and the last '\\' ends the directory, so "a/b\\c.docx"
            // gives "a/b"; with neither separator the whole string comes back.
            int s1 = file.LastIndexOf('/');
            int s2 = file.LastIndexOf('\\');
            int s = s1 > s2 ? s1 : s2;
            if (s != -1) return file.Substring(0, s);
            else return file;
        }

        public static bool CopyFile(string SrcFile, string DesFile)
        {
            if (!FindFile(SrcFile)) return false;
            string dir = getDir(DesFile);
            if (!FindDir(dir)) return false;

            try
            {
                // Overwrite is on. Any copy exception, such as a locked destination, is reported
                // with the FileUsing text and turned into false.
                File.Copy(SrcFile, DesFile, true);
            }
            catch
            {
                string text = String.Format(ConstText.get(TextId.FileUsing), DesFile);
                MessageBox.Show(text);
                return false;
            }
            return true;
        }

        public static string ReadTextFile(string path)
        {
            string text = "";
            if (!File.Exists(path)) return text;
            StreamReader sr = new StreamReader(path, System.Text.Encoding.Default);
            String line = sr.ReadLine();
            // Lines are joined with no separator, so "ab" and "cd" on two lines read as "abcd"; a
            // missing file yields an empty string.
            while (line != null)
            {
                text += line;
                line = sr.ReadLine();
            }
            sr.Close();
            return text;
        }
    }
}
