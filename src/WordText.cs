/*
 * Loads style templates from a Word template document, then builds styled paragraphs and runs from
 * them for the report body. Init scans the template for runs whose text is a marker. A '$name$'
 * marker stores a copy of its paragraph, without runs, as that style's paragraph template. A
 * '$name#' marker stores a copy of the run, without text, as a run template. Both kinds live in
 * static arrays shared by every caller, so Init must succeed before any Append or getStyle call.
 */
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using System;
using System.Collections.Generic;
using System.Linq;

namespace WordReport
{
    class WordText
    {
        /// <summary>
        /// Indexed by StyleId value from Normal to ParagraphCount minus one; a null slot means the
        /// template had no marker for that style.
        /// </summary>
        static Paragraph[] ParagraphStyleArray;
        /// <summary>
        /// Indexed by StyleId value minus ParagraphCount; slots 0 to 5 hold Text through TextRed.
        /// </summary>
        static Run[] RunStyleArray;

        public static void Append(Body body, StyleId style, string text)
        {
            body.Append(getStyleParagraph(style, text));
        }
        public static void Append(Paragraph paragraph, StyleId style, string text)
        {            
            paragraph.Append(getStyleRun(style , text));
        }

        /// <summary>
        /// The position found in UserObjects.StyleName is used directly as the StyleId value, so
        /// that list must follow StyleId order; an unknown name yields Normal (0).
        /// </summary>
        static int getStyleId(string name)
        {
            for (int i = 0; i < UserObjects.StyleName.Count(); i++)
                if (UserObjects.StyleName[i] == name) return i;

            return (int)StyleId.Normal;
        }


        //为某些特殊的确认字词定义样式（主要是常量字符串）
        public static bool Init(string path)
        {
            // On failure this returns before the arrays are replaced, so templates from an earlier
            // Init stay in place.
            if (!MakerUtil.FindFile(path)) return false;

            ParagraphStyleArray = new Paragraph[(int)StyleId.ParagraphCount];
            RunStyleArray = new Run[8];


            // Opened read-only; the templates are cloned out, so they remain usable after the
            // document is disposed.
            using (WordprocessingDocument word = WordprocessingDocument.Open(path, false))
            {
                Body body = word.MainDocumentPart.Document.Body;

                IEnumerable<Paragraph> paragraphs = body.Elements<Paragraph>();
                foreach (Paragraph paragraph in paragraphs)
                {
                    foreach (Run run in paragraph.Elements<Run>())
                    {
                        String text = run.InnerText;

                        // The shortest markers, such as '$a$' or '$a#', have three characters, so
                        // shorter runs cannot be markers.
                        if (text.Length < 3)
                        {
                            continue;
                        }

                        //段落样式
                        if (text.IndexOf('$') == 0)
                        {
                            text = text.Remove(0, 1);
                            int index = text.IndexOf('$');
                            // index > 0 requires a non-empty style name; text like '$$x#' falls
                            // through to the run branch.
                            if (index > 0)
                            {
                                String styleName = text.Remove(index);

                                // The clone keeps the paragraph's properties; removing its runs
                                // also drops the marker text.
                                Paragraph newParagraph = paragraph.Clone() as Paragraph;
                                newParagraph.RemoveAllChildren<Run>();

                                int style = getStyleId(styleName);
                                // A later marker with the same style name replaces the earlier
                                // template.
                                ParagraphStyleArray.SetValue(newParagraph, style);

                                // Example: '$FileName$Files@' becomes 'FileName$Files@', index is
                                // 8 and '@' is at 14, so 'Files' (start 9, length 5) is stored as
                                // that style's fixed text. If nothing lies between '$' and '@',
                                // nothing is stored.
                                int indexEnd = text.IndexOf('@', index + 1);
                                if (indexEnd > index + 1)
                                {
                                    String textCommon = text.Substring(index + 1, indexEnd - index - 1);
                                    ConstText.Set(style, textCommon);
                                }
                            }//run样式
                            else
                            {
                                index = text.IndexOf('#', 0);
                                if (index > 0)
                                {
                                    String styleName = text.Remove(index);

                                    // The clone keeps the run's properties, and its text is
                                    // removed.
                                    Run newRun = run.Clone() as Run;
                                    newRun.RemoveAllChildren<Text>();

                                    int style = getStyleId(styleName);
                                    // Run styles are numbered after ParagraphCount, so Text (7)
                                    // maps to slot 0 and TextRed (12) to slot 5; a name that is
                                    // no run style gives a negative slot and is skipped.
                                    style -= (int)StyleId.ParagraphCount;

                                    if (style >= 0) RunStyleArray.SetValue(newRun, style);
                                }                                    
                            }
                        }
                    }
                }
            }

            return true;
        }

        public static Paragraph getStyleParagraph(StyleId style, string text)
        {
            Paragraph styleParagraph = null;

            Paragraph paragraph = ParagraphStyleArray[(int)style];
            // In debug builds a missing template stops here; otherwise a plain paragraph is used.
            System.Diagnostics.Debug.Assert(paragraph != null);
            if (paragraph != null)
                styleParagraph = paragraph.Clone() as Paragraph;
            else
                styleParagraph = new Paragraph();
            // The new run has no run properties, so the text takes only the paragraph's
            // formatting.
            styleParagraph.Append(new Run(new Text(text)));

            return styleParagraph;
        }
        public static Run getStyleRun(StyleId style, string text)
        {
            Run styleRun = null;

            // style must be a run style, for example TextRed (12) gives slot 5.
            int index = (int)style - (int)StyleId.ParagraphCount;
            Run run = RunStyleArray[index];
            System.Diagnostics.Debug.Assert(run != null);
            if (run != null)
                styleRun = run.Clone() as Run;
            else
                styleRun = new Run();
            // Text goes into a clone, so the stored template never gains text across calls.
            styleRun.Append(new Text(text));

            return styleRun;
        }
    }
}
