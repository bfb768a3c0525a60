/*
 * Integration-mode writer chosen by ReportMaker.Make. Its WriteReport repeats ReportData's
 * sequence step for step, using the same inherited fields and helpers.
 */
using System;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;

namespace WordReport
{
    class ReportDataIntegration : ReportData
    {

        /// <summary>
        /// This method hides ReportData.WriteReport rather than overriding it, so it runs only
        /// through a ReportDataIntegration-typed reference; Make's ReportData variable reaches the
        /// base method instead.
        /// </summary>
        public void WriteReport()
        {
            WordText.Append(body, StyleId.PartName, ConstText.get(TextId.PartName1));

            int index = 1;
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

    }
}
