/*
 * Turns loaded test data into report body content. WriteReport walks the classes, their functions
 * and each function's cases, appending numbered headings as it goes. For every case it appends
 * three tables cloned from WordTable templates, with markers replaced and one row added per
 * qualifying variable. A summary table per class closes the report. The doc, body and dir fields
 * must be assigned before WriteReport, and classList is filled by the base class's Load.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;

namespace WordReport
{

    class ReportData : ReportDataBase
    {
        /// <summary>
        /// ReportMaker.Make sets these after opening the report copy, and every writer method
        /// appends to body.
        /// </summary>
        public WordprocessingDocument doc;
        public Body body;
        public string dir;
        public int totalCaseIndex;

        public ReportData()
        {
            totalCaseIndex = 0;
        }

        /// <summary>
        /// Writes in document order: the detail part heading, then each class that has functions
        /// with its cases, a blank paragraph, the function list heading, and one summary table per
        /// class.
        /// </summary>
        public void WriteReport()
        {
            WordText.Append(body, StyleId.PartName, ConstText.get(TextId.PartName1));

            int index = 1;
            // index counts only classes that have functions, so skipped classes leave no gap in
            // heading numbers; the summary loop below still covers every class.
            foreach (ClassItem classItem in classList)
            {
                if (classItem.functionList.Count() == 0) continue;

                string name = String.Format(ConstText.get(TextId.FileNameTitle), index, classItem.name);
                WordText.Append(body, StyleId.FileName, name);

                WriteFunctionsCases(classItem, index);

                index++;
            }
            body.Append(new Paragraph(new Run(new Text())));

            WordText.Append(body, StyleId.PartName, ConstText.get(TextId.FunctionList));
            foreach (ClassItem classItem in classList)
                MakeTotalDataTables(classItem);
        }

        protected void WriteFunctionsCases(ClassItem classItem, int classIndex)
        {
            // Function numbers restart at 1 in each class and feed the CaseHeader format together
            // with the class number.
            int Fidx = 1;
            foreach (FunctionItem funcItem in classItem.functionList)
            {
                string funcName = String.Format(ConstText.get(TextId.CaseHeader), classIndex, Fidx, funcItem.name);
                WordText.Append(body, StyleId.FunctionName, funcName);

                WriteCases(classItem.fileTitle, funcItem, classIndex, Fidx);
                Fidx++;
            }
        }

        /// <summary>
        /// Returns the zero padding that widens a case number to three digits: 7 gets "00", 42 gets
        /// "0", and 123 gets nothing.
        /// </summary>
        private string getCaseIndexStringFix(int caseIndex)
        {
            if (caseIndex < 10) return "00";
            else if (caseIndex < 100) return "0";
            else return "";
        }
        private void WriteCases(string fileName, FunctionItem funcItem, int classIndex, int funcIndex)
        {
            // Case numbers run on across all case code items of a function, so two items holding 2
            // and 3 cases number them 1 to 5.
            int Cidx = 1;
            foreach (CaseCodeItem code in funcItem.caseCodeList)
                foreach (CaseItem caseItem in code.caseList)
                {
                    WriteCase(fileName, funcItem, code, caseItem, classIndex, funcIndex, Cidx);
                    Cidx++;
                }
        }

        private void WriteCase(string fileName, FunctionItem funcItem, CaseCodeItem codeItem, CaseItem caseItem, int classIndex, int funcIndex, int caseIndex)
        {
            // With class 2, function 3 and case 4, the heading reads "2.3.4测试用例 4"; the case
            // number appears twice.
            string caseName = String.Format("{0}.{1}.{2}测试用例 {3}", classIndex, funcIndex, caseIndex, caseIndex);

            WordText.Append(body, StyleId.CaseName, caseName);

            string desc = String.Format("测试用例{0}设计表", caseIndex);
            WordText.Append(body, StyleId.LineText, desc);

            // The three tables are appended in this order: expected input, expected output, actual
            // output.
            ExpectedInputTable(funcItem, codeItem, caseItem, caseIndex);
            ExpectedOutputTable(funcItem, codeItem, caseItem, caseIndex);

            ActualOutputTable(funcItem, codeItem, caseItem, caseIndex);
        }

        private void ExpectedInputTable(FunctionItem funcItem, CaseCodeItem codeItem, CaseItem caseItem, int caseIndex)
        {
            WordTableItem table = WordTable.getWordTableItem(TableId.NewTable5042);
            // A missing template ends the method quietly, so that table is simply absent from the
            // case.
            if (table == null) return;
            // Cloning gives each case its own table while the template's table stays available for
            // the next case.
            Table newTable = table.table.Clone() as Table;

            string caseName = String.Format("{0}-{1}", funcItem.name, caseIndex);

            string date = funcItem.statData.createTime;
            date = date.Split('|')[0];
            // The text before '|' is split on '-' and its first three parts are joined with dots,
            // so "a-b-c|x" gives "a.b.c". Fewer than three parts throws, which Make reports in its
            // message box.
            date = date.Split('-')[0] + "." + date.Split('-')[1] + "." + date.Split('-')[2];

            var descArray = caseItem.desc.Split('\n');
            // Splitting even an empty desc yields one element, so descArray always holds at least
            // one line.
            string name = descArray.Length > 0 ? descArray[0] : "";
            // GetTestTechName returns false when the first line names no technique; then that line
            // is the technique and the second the description.
            bool isName = TestTech.GetTestTechName(ref name);
            string testTechName=null, caseDesc=null;
            if (isName == false)
            {
                testTechName = descArray.Length > 0 ? descArray[0] : ConstText.get(TextId.Nothing);
                caseDesc = descArray.Length > 1 ? descArray[1] : ConstText.get(TextId.Nothing);
            }
            else
            {
                testTechName = descArray.Length > 1 ? descArray[1] : ConstText.get(TextId.Nothing);
                caseDesc = descArray.Length > 2 ? descArray[2] : ConstText.get(TextId.Nothing);
            }


            var replacePair = new List<ReplacePair> { new ReplacePair("FunName", caseName),
                                                            new ReplacePair("user", funcItem.statData.userName),
                                                            new ReplacePair("createTime", date),
                                                            new ReplacePair("case_desc", caseDesc) };
            WordTable.ReplaceText(newTable, replacePair);

            // Only LocalInput and Parameter variables with a non-empty expected input get a row.
            foreach (VariableItem var in caseItem.varList)
            {
                if (var.type == CaseVarType.LocalInput || var.type == CaseVarType.Parameter)
                {
                    if (var.eInput.Length > 0)
                    {
                        WordTable.addRow(newTable, table.templRow, var.name, var.dataType, var.eInput);
                    }
                }
            }

            body.Append(newTable);
        }

        private void ActualOutputTable(FunctionItem funcItem, CaseCodeItem codeItem, CaseItem caseItem, int caseIndex)
        {
            WordTableItem table = WordTable.getWordTableItem(TableId.NewTable5044);
            if (table == null) return;
            Table newTable = table.table.Clone() as Table;

            // Same date conversion as in the expected input table.
            string date = funcItem.statData.createTime;
            date = date.Split('|')[0];
            date = date.Split('-')[0] + "." + date.Split('-')[1] + "." + date.Split('-')[2];

            var replacePair = new List<ReplacePair> { new ReplacePair("{username}", funcItem.statData.userName),
                                                           new ReplacePair("createTime", date)};
            WordTable.ReplaceText(newTable, replacePair);

            // Unlike the input table, this table ignores variable type and lists every variable
            // with a non-empty actual output.
            foreach (VariableItem var in caseItem.varList)
            {
                if (var.aOutput.Length > 0)
                {
                    WordTable.addRow(newTable, table.templRow, var.name, var.dataType, var.aOutput);
                }
            }

            body.Append(newTable);
        }

        private void ExpectedOutputTable(FunctionItem funcItem, CaseCodeItem codeItem, CaseItem caseItem, int caseIndex)
        {
            WordTableItem table = WordTable.getWordTableItem(TableId.NewTable5043);
            if (table == null) return;
            Table newTable = table.table.Clone() as Table;

            
            // Each string in the case code's input becomes a LineText paragraph, and together they
            // replace the {input} marker.
            List<Paragraph> inputTextList = new List<Paragraph>();
            foreach (string text in codeItem.input)
            {
                Paragraph paragraph = WordText.getStyleParagraph(StyleId.LineText, text);
                inputTextList.Add(paragraph);
            }
            WordTable.ReplaceTextToParagraph(newTable, "{input}", inputTextList);

            List<Paragraph> MockList = new List<Paragraph>();
            bool Mock = false;
            // Mock variables are listed as "name = expected input"; with none, the {Mock} marker
            // becomes the plain text 无.
            foreach (VariableItem var in caseItem.varList)
            {
                string text = var.name + " = " + var.eInput;
                if (var.type == CaseVarType.Mock)
                {
                    Paragraph paragraph = WordText.getStyleParagraph(StyleId.LineText, text);
                    MockList.Add(paragraph);
                    Mock = true;
                }
            }
            if (Mock)
                WordTable.ReplaceTextToParagraph(newTable, "{Mock}", MockList);
            else
                WordTable.ReplaceText(newTable, "{Mock}", "无");


            // Every non-mock variable with a non-empty expected output gets a row.
            foreach (VariableItem var in caseItem.varList)
            {
                if (var.type != CaseVarType.Mock)
                {
                    if (var.eOutput.Length > 0)
                    {
                        WordTable.addRow(newTable, table.templRow, var.name, var.dataType, var.eOutput);
                    }
                }
            }

            body.Append(newTable);
        }

        protected void MakeTotalDataTables(ClassItem classItem)
        {
            WordTableItem table = WordTable.getWordTableItem(TableId.NewTable5045);
            if (table == null) return;
            Table newTable = table.table.Clone() as Table;

            // The literal CalssName is the marker this code replaces with the class name.
            WordTable.ReplaceText(newTable, "CalssName", classItem.name);

            // Each row holds seven values: the number, function name, case count and failed case
            // count, then the sentence, branch and mcdc cover rates with a percent sign, so 85
            // becomes "85%".
            List<string> valueList = new List<string>();
            // Row numbers restart at 1 in every class's table.
            int index = 1;
            foreach (FunctionItem func in classItem.functionList)
            {
              
                valueList.Add(index.ToString());
                valueList.Add(func.name);
                valueList.Add(func.statData.caseCount.ToString());
                valueList.Add(func.statData.failedCaseList.Count().ToString());
                valueList.Add(func.statData.sentenceCoverRate.ToString() + "%");
                valueList.Add(func.statData.branchCoverRate.ToString() + "%");
                valueList.Add(func.statData.mcdcCoverRate.ToString() + "%");
                WordTable.addRow(newTable, table.templRow, valueList);
                // Clearing starts the next function's row from an empty list.
                valueList.Clear();
                index++;
            }

            body.Append(newTable);
            // The blank paragraph separates consecutive summary tables.
            body.Append(new Paragraph(new Run(new Text())));

        }
    }
}
