// Stand-in for the unit-test tool, the host program that runs the tests and then starts WordReport.
// It only lays out a workspace for WordReport: sample result files under Data/, the templates it
// ships under Template/, an empty Report/ and Attribute/vttt.t.
using System;
using System.IO;

namespace UnitTestTool
{
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("usage: UnitTestTool.exe DIR [integration]");
                return 2;
            }
            string dir = args[0];
            bool integration = args.Length > 1 && args[1] == "integration";

            Directory.CreateDirectory(Path.Combine(dir, "Data", "common"));
            Directory.CreateDirectory(Path.Combine(dir, "Report"));
            Directory.CreateDirectory(Path.Combine(dir, "Attribute"));
            Directory.CreateDirectory(Path.Combine(dir, "Template"));
            File.WriteAllText(Path.Combine(dir, "Attribute", "vttt.t"), integration ? "1\n" : "0\n");
            foreach (string file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Template")))
                File.Copy(file, Path.Combine(dir, "Template", Path.GetFileName(file)), true);

            ResultFile.Write(Path.Combine(dir, "Data", "Calculator.dat"), Calculator());
            ResultFile.Write(Path.Combine(dir, "Data", "common", "Config.dat"), new ClassRecord { Name = "Config" });
            Console.WriteLine("workspace laid out in " + Path.GetFullPath(dir) + (integration ? " (integration mode)" : ""));
            return 0;
        }

        static ClassRecord Calculator()
        {
            var add = new Function { Name = "Add", BranchCoverRate = 50 };
            add.Codes.Add(new CaseCode { Input = { "a = 1;", "b = 2;" }, Cases = {
                new Case { Desc = "等\n等价类划分法\n两个正数相加", Vars = {
                    Variable.Of("a", VarKind.Parameter, "1"), Variable.Of("b", VarKind.Parameter, "2"),
                    Variable.Of("return", VarKind.Return, "", "3", "3") } },
                new Case { Desc = "边\n边界值分析法\n加到最大值", Vars = {
                    Variable.Of("a", VarKind.Parameter, "2147483646"), Variable.Of("b", VarKind.Parameter, "1"),
                    Variable.Of("return", VarKind.Return, "", "2147483647", "2147483647") } } } });
            add.Codes.Add(new CaseCode { Input = { "a = -1;", "b = 1;" }, Cases = {
                new Case { Desc = "等\n等价类划分法\n正负相加", Vars = {
                    Variable.Of("a", VarKind.Parameter, "-1"), Variable.Of("b", VarKind.Parameter, "1"),
                    Variable.Of("g_count", VarKind.Global, "", "1", "1"),
                    Variable.Of("return", VarKind.Return, "", "0", "0") } } } });

            var divide = new Function { Name = "Divide", SentenceCoverRate = 80, McdcCoverRate = 75 };
            divide.Codes.Add(new CaseCode { Input = { "x = 7;", "y = 0;" }, Cases = {
                new Case { FailedCount = 1, Desc = "错误猜测\n除数为零", Vars = {
                    Variable.Of("x", VarKind.LocalInput, "7"), Variable.Of("y", VarKind.LocalInput, "0"),
                    Variable.Of("log_error", VarKind.Mock, "-1"),
                    Variable.Of("return", VarKind.Return, "", "-1", "0") } } } });

            return new ClassRecord { Name = "Calculator", Functions = { add, divide } };
        }
    }
}
