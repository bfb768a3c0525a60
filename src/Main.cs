/*
 * The entry point shows a progress form, builds one Word report synchronously, and then exits.
 * ReportMaker.Make picks unit or integration mode from a flag file and loads styles and table
 * templates from Style.docx. It then loads the test data, copies the mode's template into Report,
 * and appends the generated content to that copy. Each preparatory step returns false on failure,
 * which ends Make without writing anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;

namespace WordReport
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            string dir = "";
            // Only the first argument is read; with none, dir stays empty and Make falls back to
            // the executable's base directory.
            if (args.Length > 0) dir = args[0];

            Form1 form = new Form1();

            // Show plus Update paints the label once, because run blocks this thread and no
            // message loop is running while the report is built.
            form.Show();
            form.Update();

            form.run(dir);

            form.Close();
            // The process ends with exit code 0 whether or not the report was written.
            Environment.Exit(0);
        }
    }

    class ReportMaker
    {
        private static bool IsIntegrationTest(string dir)
        {
            // Make has already given dir a trailing separator. Only a first line exactly equal to
            // "1" selects integration mode; a missing or empty file means unit mode.
            string file = dir + "Attribute\\vttt.t";
            if (!System.IO.File.Exists(file)) return false;

            System.IO.StreamReader sr = new System.IO.StreamReader(file, System.Text.Encoding.Default);
            String line = sr.ReadLine();
            sr.Close();
            if (line == null) return false;

            return line == "1";
        }

        public static void Make(string dir)
        {
            if (dir.Length == 0) dir = AppDomain.CurrentDomain.BaseDirectory;
            // The appended separator lets later paths be built by plain concatenation, so "out"
            // becomes "out/" and "Template/Style.docx" follows it directly.
            if (dir.Last() != '/' && dir.Last() != '\\') dir += '/';

            // 判断模式
            bool isInteTest = IsIntegrationTest(dir);

            // 公共变量赋值
            string srcFile = dir + "Template/Style.docx";
            string tempFile = dir + "Template/" + ConstText.get(isInteTest ? TextId.IntegrationReport : TextId.DUnitTestReport);
            string copyedFile = dir + "Report/" + ConstText.get(isInteTest ? TextId.IntegrationReport : TextId.DUnitTestReport);

            if (!WordText.Init(srcFile)) return;
            if (!WordTable.Init(srcFile)) return;

            // ReportDataIntegration is held here as a ReportData, so the WriteReport call below
            // binds to ReportData's method.
            ReportData reportData = isInteTest == false ? new ReportData() : new ReportDataIntegration();
            if (!reportData.Load(dir + "Data")) return;

            // The template stays untouched, and each run overwrites the copy under Report; that
            // Report directory must already exist.
            if (!MakerUtil.CopyFile(tempFile, copyedFile)) return;

            using (WordprocessingDocument doc = WordprocessingDocument.Open(copyedFile, true))
            {
                Body body = doc.MainDocumentPart.Document.Body;

                // 去除最后的空行
                Paragraph lastParagraph = body.Elements<Paragraph>().LastOrDefault();
                // A trailing paragraph with no Text elements is dropped so that appended headings
                // start right after the template's content.
                if (lastParagraph != null && lastParagraph.Descendants<Text>().Count() == 0)
                    lastParagraph.Remove();

                // WriteReport reads these fields, so they must be assigned before it runs.
                reportData.doc = doc;
                reportData.body = body;
                reportData.dir = dir;

                // An error while writing is shown in a message box; the partly written report
                // remains in place.
                try
                {
                    reportData.WriteReport();
                    doc.Close();
                }
                catch (Exception e)
                {
                    MessageBox.Show(String.Format(ConstText.get(TextId.WriteFailed), copyedFile, e.Message));
                }
            }
        }
    }
}
