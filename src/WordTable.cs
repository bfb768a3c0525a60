/*
 * Loads table templates from a Word document marked with bookmarks and offers helpers that fill
 * those tables in. Init must run first: it opens the file read-only, finds each table holding a
 * bookmark named in UserObjects.TableBookmarkNames, and stores a detached clone under that name's
 * index. A last row whose first cell reads "$#%" is cut off and kept as a row template. Callers
 * fetch an item by TableId, append filled copies of the template row with addRow, and swap
 * placeholder text with the ReplaceText methods or ReplaceTextToParagraph. getCellText is the
 * shared lookup of a cell's first text node, and it can change the row it reads.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;


namespace WordReport
{
    /// <summary>
    /// Holds table templates in static state, so every caller shares the one set loaded by the last
    /// Init.
    /// </summary>
    class WordTable
    {
        /// <summary>
        /// Slot i holds the table for the bookmark name at index i of
        /// UserObjects.TableBookmarkNames; slots with no matching bookmark stay null.
        /// </summary>
        static private WordTableItem[] TemplateArray = null;
        static public WordTableItem getWordTableItem(TableId _id)
        {
            // The TableId value is used directly as the array index, so its numbering must follow
            // the order of TableBookmarkNames.
            int id = (int)_id;
            if (id < TemplateArray.Length)
                return TemplateArray[id];
            return null;
        }
        /// <summary>
        /// Returns false without touching the templates when MakerUtil.FindFile reports false for
        /// the path; otherwise returns true even if no bookmark matched.
        /// </summary>
        static public bool Init(String path)
        {
            if(!MakerUtil.FindFile(path))
                return false;
            // Fixed at 26 slots, so a matching name at index 26 or above cannot be stored.
            TemplateArray = new WordTableItem[26];
            using (WordprocessingDocument document = WordprocessingDocument.Open(path, false))
            {
                Body body = document.MainDocumentPart.Document.Body;
                var parts = document.MainDocumentPart.RootElement.Descendants<BookmarkStart>().ToList();

                // Only the first matching name counts for each bookmark, because of the break
                // below.
                foreach(var start in parts)
                {
                    var name = start.Name.Value;
                    for (int count = 0; count < UserObjects.TableBookmarkNames.Count(); count++ )
                    {
                        if (UserObjects.TableBookmarkNames[count] == name)
                        {
                            // Four steps up assumes the bookmark sits directly in a paragraph, so
                            // the chain is paragraph, cell, row, table.
                            Table workTable = start.Parent.Parent.Parent.Parent as Table;
                            // Cloned so the template stays usable after the document is disposed
                            // at the end of the using block.
                            Table table = workTable.Clone() as Table;
                            var elements = table.Elements<TableRow>().ToArray();
                            WordTableItem item = new WordTableItem();
                            int index = elements.Length;
                            if (index > 0)
                            {
                                TableRow row = elements[index - 1];
                                Text text = getCellText(row, 0);
                                // The "$#%" marker in the first cell of the last row turns that
                                // row into the template; without it templRow stays null.
                                if (text.Text == "$#%")
                                {
                                    item.templRow = elements[index - 1].Clone() as TableRow;
                                    table.Elements<TableRow>().ElementAt(index-1).Remove();
                                }
                            }
                            item.table = table;
                            TemplateArray.SetValue(item, count);
                            break;
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Returns the first Text of the first run of the first paragraph in the given cell, or
        /// null when the index is past the last cell or the cell has no paragraph. It expects that
        /// first run to contain a Text element.
        /// </summary>
        static private Text getCellText(TableRow row, int index)
        {
            TableCell[] cells = row.Elements<TableCell>().ToArray();
            if (index >= cells.Length)
                return null;
            TableCell cell= cells.ElementAt(index);
            if(cell.Elements<Paragraph>().Count() == 0)
                return null;
            Paragraph paragraph = cell.Elements<Paragraph>().First();
            IEnumerable<Run> runs = paragraph.Elements<Run>();
            // A first paragraph with no runs is removed and replaced by one holding a single
            // space. The new paragraph is appended at the end of the cell, so the row is changed
            // even on a lookup.
            if (runs.Count() <= 0)
            {
                paragraph.Remove();
                paragraph = new Paragraph(new Run(new Text(" ")));
                cell.Append(paragraph);
            }
            Run run = paragraph.Elements<Run>().First();
            Text text = run.Elements<Text>().First();
            return text;
        }
        /// <summary>
        /// Fills cells left to right from values and appends the row to the end of the table. For
        /// example, three values with a two-cell template fill "A" and "B" and drop "C", because
        /// getCellText returns null for index 2.
        /// </summary>
        static public void addRow(Table table, TableRow templRow, List<string> values)
        {
            // Cloning leaves the template untouched, so it can be reused for every row.
            TableRow row = templRow.Clone() as TableRow;
            int index = 0;
            foreach (string value in values)
            {
                Text text = getCellText(row, index);
                if (text != null)
                    text.Text = value;
                index++;
            }
            table.Append(row);
        }
        /// <summary>
        /// Same as the list form with exactly three values; cells beyond the third keep the
        /// template's text.
        /// </summary>
        static public void addRow(Table table, TableRow templRow, string text1, string text2, string text3)
        {
            TableRow row = templRow.Clone() as TableRow;
            Text text = getCellText(row, 0);
            if (text != null)
                text.Text = text1;
            text = getCellText(row, 1);
            if (text != null)
                text.Text = text2;
            text = getCellText(row, 2);
            if (text != null)
                text.Text = text3;
            table.Append(row);
        }
        /// <summary>
        /// Five-value form of addRow; missing cells are skipped.
        /// </summary>
        static public void addRow(Table table, TableRow templRow, string text1, string text2, string text3, string text4, string text5)
        {
            TableRow row = templRow.Clone() as TableRow;
            Text text = getCellText(row, 0);
            if (text != null)
                text.Text = text1;
            text = getCellText(row, 1);
            if (text != null)
                text.Text = text2;
            text = getCellText(row, 2);
            if (text != null)
                text.Text = text3;
            text = getCellText(row, 3);
            if (text != null)
                text.Text = text4;
            text = getCellText(row, 4);
            if (text != null)
                text.Text = text5;
            table.Append(row);
        }
        /// <summary>
        /// Eight-value form of addRow; missing cells are skipped.
        /// </summary>
        static public void addRow(Table table, TableRow templRow, string text1, string text2, string text3, string text4, string text5, string text6, string text7, string text8)
        {
            TableRow row = templRow.Clone() as TableRow;
            Text text = getCellText(row, 0);
            if (text != null)
                text.Text = text1;
            text = getCellText(row, 1);
            if (text != null)
                text.Text = text2;
            text = getCellText(row, 2);
            if (text != null)
                text.Text = text3;
            text = getCellText(row, 3);
            if (text != null)
                text.Text = text4;
            text = getCellText(row, 4);
            if (text != null)
                text.Text = text5;
            text = getCellText(row, 5);
            if (text != null)
                text.Text = text6;
            text = getCellText(row, 6);
            if (text != null)
                text.Text = text7;
            text = getCellText(row, 7);
            if (text != null)
                text.Text = text8;
            table.Append(row);
        }
        /// <summary>
        /// Checks only the first text of each cell, needs an exact whole-text match, and stops
        /// after the first replacement, so later cells holding the same placeholder keep it.
        /// </summary>
        static public void ReplaceText(Table table, string from, string to)
        {
            foreach (var row in table.Elements<TableRow>().ToArray())
            {
                foreach (var cell in row.Elements<TableCell>().ToArray())
                {
                    if (cell.Elements<Paragraph>().Count() == 0)
                        continue;
                    var p = cell.Elements<Paragraph>().First();
                    if (p == null)
                        continue;
                    var r = p.Elements<Run>().FirstOrDefault();
                    if (r == null)
                        continue;
                    var t = r.Elements<Text>().FirstOrDefault();
                    if (t == null)
                        continue;
                    if (t.Text == from)
                    {
                        t.Text = to;
                        return;
                    }
                }
            }
        }
        /// <summary>
        /// Checks every Text node against every pair by exact match. Pairs run in order on the same
        /// node, so ("a","b") then ("b","c") turns "a" into "c".
        /// </summary>
        static public void ReplaceText(Table table, List<ReplacePair> pairs)
        {
            foreach (var row in table.Elements<TableRow>().ToArray())
            {
                foreach (var cell in row.Elements<TableCell>().ToArray())
                {
                    foreach (var p in cell.Elements<Paragraph>())
                    {
                        foreach (var r in p.Elements<Run>())
                        {
                            foreach (var t in r.Elements<Text>())
                            {
                                foreach (var pair in pairs)
                                {
                                    if (t.Text == pair.old)
                                        t.Text = pair.replace;
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Replaces substrings inside each Text node, again in pair order. A placeholder split
        /// across two runs is never found, since each node is searched on its own. pair.old must
        /// not be empty, because String.Replace rejects an empty search string.
        /// </summary>
        static public void ReplaceTextPart(Table table, List<ReplacePair> pairs)
        {
            foreach (var row in table.Elements<TableRow>().ToArray())
            {
                foreach (var cell in row.Elements<TableCell>().ToArray())
                {
                    foreach (var p in cell.Elements<Paragraph>())
                    {
                        foreach (var r in p.Elements<Run>())
                        {
                            foreach (var t in r.Elements<Text>())
                            {
                                foreach (var pair in pairs)
                                {
                                    t.Text = t.Text.Replace(pair.old, pair.replace);
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Finds the first cell whose first text equals flag and replaces all of its paragraphs
        /// with the given list, then stops.
        /// </summary>
        static public void ReplaceTextToParagraph(Table table, string flag, List<Paragraph> list)
        {
            foreach (var row in table.Elements<TableRow>().ToArray())
            {
                foreach (var cell in row.Elements<TableCell>().ToArray())
                {
                    if (cell.Elements<Paragraph>().Count() == 0)
                        continue;
                    var p = cell.Elements<Paragraph>().First();
                    if (p == null)
                        continue;
                    var r = p.Elements<Run>().FirstOrDefault();
                    if (r == null)
                        continue;
                    var t = r.Elements<Text>().FirstOrDefault();
                    if (t == null)
                        continue;
                    if (t.Text == flag)
                    {
                        cell.RemoveAllChildren<Paragraph>();
                        // An empty list still leaves one empty paragraph, because Word requires
                        // every table cell to hold a paragraph.
                        if(list.Count == 0)
                        {
                            cell.Append(new Paragraph(new Run(new Text(""))));
                            return;
                        }
                        // The paragraphs are appended as given, not cloned.
                        foreach (var element in list)
                        {
                            cell.Append(element);
                        }
                        return;
                    }
                }
            }
        }
    }
    /// <summary>
    /// A detached template table plus its optional row template; templRow is null when the table
    /// had no "$#%" row.
    /// </summary>
    class WordTableItem
    {
        public Table table;
        public TableRow templRow;
    }
    /// <summary>
    /// A search text and its substitute, used by both ReplaceText with pairs and ReplaceTextPart.
    /// </summary>
    class ReplacePair
    {
        public string old;
        public string replace;
        public ReplacePair(string o, string r)
        {
            old = o;
            replace = r;
        }
    }
}
