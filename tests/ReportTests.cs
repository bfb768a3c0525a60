/*
 * Fills a temporary workspace with binary result files from the stub writer and runs
 * ReportMaker.Make on it. It then opens the generated .docx with the Open XML SDK and checks the
 * text of its body. Each test object gets a fresh directory holding Data, Report, Attribute and
 * Template folders, with the templates copied from beside the test binaries, and Dispose deletes
 * the directory again. Report flattens the body into lines, and After returns the lines that
 * follow an anchor line, so the assertions compare short runs of report text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using System.Windows.Forms;
using UnitTestTool;
using Xunit;

namespace WordReport.Tests
{
    // ReportMaker keeps its styles and tables in static fields, so these tests run one at a time in
    // one class, each on a workspace of its own.
    public class ReportTests : IDisposable
    {
        /// <summary>
        /// The trailing "/" lets the paths below be built by plain concatenation such as dir +
        /// "Data/Calc.dat".
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "WordReportTests-" + Guid.NewGuid().ToString("N")) + "/";

        public ReportTests()
        {
            foreach (string sub in new[] { "Data", "Report", "Attribute", "Template" })
                Directory.CreateDirectory(dir + sub);
            // The directory is new, so File.Copy without overwrite cannot meet an existing file; a
            // missing Template folder beside the binaries makes GetFiles throw here, in every
            // test's constructor.
            foreach (string file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Template")))
                File.Copy(file, dir + "Template/" + Path.GetFileName(file));
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Every case built here gets the input line "a = 1;", which the tests expect to see as "输入
        /// | a = 1;".
        /// </summary>
        static ClassRecord OneCase(string className, string function, string desc, params Variable[] vars)
        {
            var cls = new ClassRecord { Name = className };
            cls.Functions.Add(new Function { Name = function, Codes = { new CaseCode { Input = { "a = 1;" },
                Cases = { new Case { Desc = desc, Vars = vars.ToList() } } } } });
            return cls;
        }

        // Makes the report and returns its body: a line for each paragraph and for each table row,
        // the cells joined by " | " and the paragraphs of a cell by "/".
        List<string> Report(string name = "单元测试报告.docx")
        {
            // The document is opened read-only after Make returns, and Open throws if Make wrote
            // no file of that name.
            ReportMaker.Make(dir);
            using (var doc = WordprocessingDocument.Open(dir + "Report/" + name, false))
                return doc.MainDocumentPart.Document.Body.Elements().SelectMany(Lines).ToList();
        }

        static IEnumerable<string> Lines(OpenXmlElement element)
        {
            // Each non-table element becomes one line, so an element without text still adds an
            // empty line.
            if (!(element is Table)) return new[] { element.InnerText };
            return element.Elements<TableRow>().Select(row => string.Join(" | ",
                row.Elements<TableCell>().Select(cell => string.Join("/", cell.Elements<Paragraph>().Select(p => p.InnerText)))));
        }

        static List<string> After(List<string> lines, string line, int count)
        {
            Assert.Contains(line, lines);
            // IndexOf takes the first match, so a repeated anchor anchors at its first appearance;
            // near the end of the body Take can return fewer than count lines, which then fails
            // the equality check.
            return lines.Skip(lines.IndexOf(line) + 1).Take(count).ToList();
        }

        [Fact]
        public void UnitReportHasHeadingsCaseTablesAndSummary()
        {
            // Only "两数相加", the last line of this description, is expected under 用例说明, and the
            // global g appears in none of the table rows asserted below.
            var cls = OneCase("Calc", "Add", "等\n等价类划分法\n两数相加",
                Variable.Of("a", VarKind.Parameter, "1"), Variable.Of("g", VarKind.Global, "5"),
                Variable.Of("r", VarKind.Return, "", "3", "4"));
            // An empty second case that has failed gives Add 2 cases with 1 failure, which is the
            // "2 | 1" in the summary row, and it also gives the heading "1.1.2测试用例 2".
            cls.Functions[0].Codes.Add(new CaseCode { Cases = { new Case { FailedCount = 1 } } });
            cls.Functions[0].BranchCoverRate = 50;
            ResultFile.Write(dir + "Data/Calc.dat", cls);

            var lines = Report();

            Assert.Equal(new[] { "  软件单元测试用例执行结果", "1. Calc", "1.1  Add", "1.1.1测试用例 1" }, After(lines, "单元测试报告", 4));
            // The stored creation time is shown as its date part, with dots between the numbers;
            // r, the return value, appears once with its expected value 3 and once with its actual
            // value 4.
            Assert.Equal(new[] {
                "用例标识 | Add-1", "设计人员 | tester", "设计日期 | 2026.12.01", "用例说明 | 两数相加", "变量 | 类型 | 预期输入", "a | int | 1",
                "输入 | a = 1;", "桩函数 | 无", "变量 | 类型 | 预期输出", "r | int | 3",
                "执行人员 | tester", "执行日期 | 2026.12.01", "变量 | 类型 | 实际输出", "r | int | 4",
                "1.1.2测试用例 2" }, After(lines, "测试用例1设计表", 15));
            Assert.Equal(new[] { "类名 | Calc", "序号 | 函数 | 用例数 | 失败数 | 语句覆盖率 | 分支覆盖率 | MC/DC覆盖率",
                "1 | Add | 2 | 1 | 100% | 50% | 100%" }, After(lines, "被测函数列表：", 3));
        }

        [Fact]
        public void IntegrationModeWritesTheIntegrationReport()
        {
            // A "1" followed by CRLF in vttt.t switches the report to integration mode.
            File.WriteAllText(dir + "Attribute/vttt.t", "1\r\n");
            ResultFile.Write(dir + "Data/Calc.dat", OneCase("Calc", "Add", ""));

            var lines = Report("集成测试报告.docx");

            // Only the title changes; the section heading and class numbering stay as in the unit
            // report, and no unit report is written beside it.
            Assert.Equal(new[] { "  软件单元测试用例执行结果", "1. Calc" }, After(lines, "集成测试报告", 2));
            Assert.False(File.Exists(dir + "Report/单元测试报告.docx"));
        }

        [Fact]
        public void OlderResultFilesLoadBesideCurrentOnes()
        {
            // Files below 4602 hold no data type for a variable, so V4410 and V4411 show an empty
            // type column: two lines read "p |  | 1" and one reads "p | int | 1".
            var versions = new[] { 4410, 4411, ResultFile.CurrentVersion };
            foreach (int ver in versions)
                ResultFile.Write(dir + "Data/V" + ver + ".dat", OneCase("V" + ver, "F" + ver, "",
                    Variable.Of("p", VarKind.Parameter, "1"), Variable.Of("r", VarKind.Return, "", "2", "2")), ver);

            var lines = Report();

            foreach (int ver in versions)
                Assert.Contains("1 | F" + ver + " | 1 | 0 | 100% | 100% | 100%", lines);
            Assert.Equal(2, lines.Count(l => l == "p |  | 1"));
            Assert.Equal(1, lines.Count(l => l == "p | int | 1"));
        }

        [Fact]
        public void DataFolderIsReadInDepthSkippingForeignFilesAndNumberingOnlyClassesWithFunctions()
        {
            // A text file and an empty file in Data must be skipped without failing, and a class
            // with no functions must still be read.
            File.WriteAllText(dir + "Data/readme.txt", "not a result file");
            File.WriteAllText(dir + "Data/empty.txt", "");
            ResultFile.Write(dir + "Data/Empty.dat", new ClassRecord { Name = "Empty" });
            Directory.CreateDirectory(dir + "Data/sub/deep");
            ResultFile.Write(dir + "Data/sub/deep/Calc.dat", OneCase("Calc", "Add", ""));

            var lines = Report();

            // Calc, found two folders deep, is numbered 1, while Empty gets no numbered heading
            // but keeps its summary table with no function rows.
            Assert.Equal(new[] { "  软件单元测试用例执行结果", "1. Calc" }, After(lines, "单元测试报告", 2));
            Assert.DoesNotContain(lines, l => l.EndsWith(". Empty"));
            Assert.Equal(new[] { "类名 | Empty", "序号 | 函数 | 用例数 | 失败数 | 语句覆盖率 | 分支覆盖率 | MC/DC覆盖率", "" },
                After(lines, "被测函数列表：", 3));
        }

        [Fact]
        public void AnErrorWhileWritingIsShownInAMessageBox()
        {
            var cls = OneCase("Calc", "Add", "");
            // A creation time in a form other than the one the writer uses makes report writing
            // fail, and the test expects exactly one message box instead of an exception out of
            // Make.
            cls.Functions[0].CreateTime = "2026/12/01";
            ResultFile.Write(dir + "Data/Calc.dat", cls);

            // The box is modal, so a timer on this thread closes it from within its message loop.
            int shown = 0;
            // This is the Windows Forms timer, which ticks only while a message loop runs, here
            // the modal box's; each tick copies OpenForms before closing, because Close changes
            // that collection.
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += (sender, e) =>
                {
                    foreach (Form box in Application.OpenForms.Cast<Form>().ToList())
                    {
                        shown++;
                        box.Close();
                    }
                };
                timer.Start();
                ReportMaker.Make(dir);
            }

            Assert.Equal(1, shown);
        }

        [Fact]
        public void CaseDescWithUnknownFirstLineAndMockVariables()
        {
            // Both mocks appear in the 桩函数 cell as name = input, one paragraph each, and m1's
            // expected output 9 is not shown; the unknown first line of the description is not
            // shown either.
            ResultFile.Write(dir + "Data/Calc.dat", OneCase("Calc", "Div", "错误猜测\n输入为空",
                Variable.Of("m1", VarKind.Mock, "1", "9"), Variable.Of("x", VarKind.LocalInput, "7", "8"), Variable.Of("m2", VarKind.Mock, "2")));

            var lines = Report();

            Assert.Contains("用例说明 | 输入为空", lines);
            Assert.Equal(new[] { "输入 | a = 1;", "桩函数 | m1 = 1/m2 = 2", "变量 | 类型 | 预期输出", "x | int | 8", "执行人员 | tester" },
                After(lines, "x | int | 7", 5));
        }

        [Fact]
        public void ControlCharactersAreStrippedFromStoredStrings()
        {
            ResultFile.Write(dir + "Data/Calc.dat", OneCase("Ca\u0001lc", "Ad\u001fd", "错误猜测\n输\u0007入\t为空"));

            var lines = Report();

            Assert.Equal(new[] { "1. Calc", "1.1  Add" }, After(lines, "  软件单元测试用例执行结果", 2));
            Assert.Contains("用例说明 | 输入\t为空", lines);
        }
    }
}
