// Stand-in for the unit-test tool, the host program that writes the binary result files that
// WordReport reads. This file holds the record layout, written once; Program.cs lays out a workspace.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnitTestTool
{
    // The values stored in the files for each kind of variable.
    public enum VarKind { Global, Parameter, Member, Return, LocalInput, LocalOutput, Mock, Custom, Local }

    public class Variable
    {
        public string Name, DataType = "int", EInput = "", EOutput = "", AOutput = "";
        public VarKind Kind;

        public static Variable Of(string name, VarKind kind, string eInput, string eOutput = "", string aOutput = "")
        {
            return new Variable { Name = name, Kind = kind, EInput = eInput, EOutput = eOutput, AOutput = aOutput };
        }
    }

    public class Case
    {
        public int FailedCount;
        public string Desc = "";
        public List<Variable> Vars = new List<Variable>();
    }

    public class CaseCode
    {
        public List<string> Input = new List<string>();
        public List<Case> Cases = new List<Case>();
    }

    public class Function
    {
        public string Name, UserName = "tester", CreateTime = "2026-12-01|09:30:00";
        public int SentenceCoverRate = 100, BranchCoverRate = 100, McdcCoverRate = 100;
        public List<CaseCode> Codes = new List<CaseCode>();
    }

    public class ClassRecord
    {
        public string Name;
        public List<Function> Functions = new List<Function>();
    }

    public static class ResultFile
    {
        public const int CurrentVersion = 4602;

        public static void Write(string path, ClassRecord cls, int ver = CurrentVersion)
        {
            using (var w = new BinaryWriter(File.Create(path), Encoding.Default))
            {
                w.Write(0x06678699);
                w.Write(ver);
                for (int i = 0; i < 8; i++) w.Write(0);

                int tested = cls.Functions.Count(f => f.Codes.Any(c => c.Cases.Count > 0));
                int failed = cls.Functions.Count(f => f.Codes.Any(c => c.Cases.Any(k => k.FailedCount > 0)));
                foreach (int n in new[] { cls.Functions.Count, cls.Functions.Count - tested, tested, failed, 0, 0 }) w.Write(n);
                w.Write(cls.Name);
                w.Write("src/" + cls.Name + ".c");
                w.Write(cls.Name + ".c");
                w.Write("Report/" + cls.Name);
                w.Write(cls.Functions.Count);
                foreach (Function f in cls.Functions) WriteFunction(w, cls, f, ver);
                Reserved(w, ver);
            }
        }

        static void WriteFunction(BinaryWriter w, ClassRecord cls, Function f, int ver)
        {
            w.Write(f.Name);
            w.Write("int " + f.Name + "(void)");
            w.Write("");
            w.Write("Report/" + cls.Name + "/" + f.Name);
            if (ver >= 4411) w.Write(cls.Name + "::" + f.Name);

            // Stat data: the counts follow from the cases; the other counters are zero.
            List<Case> cases = f.Codes.SelectMany(c => c.Cases).ToList();
            List<int> failedCases = Enumerable.Range(0, cases.Count).Where(i => cases[i].FailedCount > 0).ToList();
            w.Write(cases.Count);
            w.Write(f.Codes.Count);
            w.Write(cases.Count);
            w.Write(cases.Sum(c => c.FailedCount));
            for (int i = 0; i < 20; i++) w.Write(0);
            w.Write(f.SentenceCoverRate);
            w.Write(f.BranchCoverRate);
            w.Write(0);
            w.Write(0);
            w.Write(f.McdcCoverRate);
            for (int i = 0; i < 5; i++) w.Write(0);
            w.Write(f.UserName);
            w.Write(f.CreateTime);
            w.Write(f.CreateTime);
            w.Write(failedCases.Count > 0 ? "FAIL" : "PASS");
            w.Write(failedCases.Count);
            foreach (int i in failedCases) w.Write(i);
            Reserved(w, ver);

            w.Write(f.Codes.Count);
            foreach (CaseCode code in f.Codes)
            {
                WriteLines(w, new[] { f.Name + " cases" });
                WriteLines(w, new string[0]);
                WriteLines(w, code.Input);
                WriteLines(w, new[] { f.Name + "();" });
                WriteLines(w, new string[0]);
                WriteLines(w, new string[0]);
                w.Write(code.Cases.Count);
                foreach (Case c in code.Cases)
                {
                    w.Write(c.FailedCount);
                    w.Write(c.Desc);
                    w.Write(c.Vars.Count);
                    foreach (Variable v in c.Vars)
                    {
                        w.Write(v.Name);
                        w.Write(v.EInput);
                        w.Write(v.EOutput);
                        w.Write(v.EInput);
                        w.Write(v.AOutput);
                        w.Write((int)v.Kind);
                        if (ver < 4602) continue;
                        w.Write(v.DataType);
                        w.Write(v.DataType);
                        Reserved(w, ver);
                    }
                    Reserved(w, ver);
                }
                Reserved(w, ver);
            }
            if (ver < 4602) return;
            w.Write(failedCases.Count > 0 ? "assertion failed" : "");
            Reserved(w, ver);
        }

        static void WriteLines(BinaryWriter w, IEnumerable<string> lines)
        {
            w.Write(lines.Count());
            foreach (string line in lines) w.Write(line);
        }

        // From version 4602 each record ends with five reserved strings and five reserved integers.
        static void Reserved(BinaryWriter w, int ver)
        {
            if (ver < 4602) return;
            for (int i = 0; i < 5; i++) w.Write("");
            for (int i = 0; i < 5; i++) w.Write(0);
        }
    }
}
