/*
 * Holds the fixed lookup tables that the report builder indexes by position: paragraph style
 * names, table bookmark names, and user-facing texts and format strings. Position is the only key,
 * so inserting or reordering an entry shifts every later lookup.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;

namespace WordReport
{
    class UserObjects
    {
        /// <summary>
        /// The blank entries also occupy positions, so a name's index is found by counting entries;
        /// LineText, for example, sits at index 5.
        /// </summary>
        public static string[] StyleName = new string[]{"", 
                                         "PartName", 
                                         "FileName", 
                                         "FunctionName", 
                                         "CaseName", 
                                         "LineText", 
                                         "",

                                         "Text",
                                         "CellTitleLeft",
                                         "CellTitleMid",
                                         "CellTextLeft",
                                         "CellTextMid",
                                         "TextRed"
        };

        /// <summary>
        /// The 新建表格5042 to 新建表格5045 entries carry the same numbers as the NewTable5042 to
        /// NewTable5045 ids that ReportData requests.
        /// </summary>
        public static string[] TableBookmarkNames = new string[]
        {
            "函数列表",
            "用例信息表",
            "用例说明表",
            "用例全局变量表",
            "用例参数变量表",
            "用例成员变量表",
            "用例返回值变量表",
            "用例局部输入变量表",
            "用例局部输出变量表",
            "用例底层输入变量表",
            "用例自定义变量表",
            "用例结果表",
            "总体分析表",

            "集成功能模块表",
            "集成用例说明表",
            "集成用例集列表",
            "集成结果分析表",
            "逻辑结构图",

            "新建表格1",
            "新建表格2",
            "新建表格3",
            "新建表格5042",
            "新建表格5043",
            "新建表格5044",
            "新建表格5045"
        };

        /// <summary>
        /// ConstText.get reads this array at (int)TextId, so its order must follow TextId. Slots
        /// like {0} are filled by String.Format, so "{0}. {1}" with 2 and a class name gives "2.
        /// name".
        /// </summary>
        public static string[] TextArray = new string[]
        {
            "单元测试报告.docx",
            "集成测试报告.docx",
            "  软件单元测试用例执行结果",
            "  软件单元测试结果分析",
            "{0}. {1}",
            "{0}.{1}  {2}",
            "{0}_{1}_UTC{2}{3}",
            "1.{0}.{1}  {2}模块_入口函数_{3}_ITC{4}{5}",
            "FAIL", 
            "PASS",
            "被测函数列表：", 
            "表C.9测试统计分析表",
            "2\t软件集成测试结果分析",
            "1.{0}  [{1}]模块的集成测试用例集",
            "1.2 集成测试用例集列表",

            "文件{0}未找到。", 
            "目录{0}未找到。", 
            "打开文件{0}失败，文件可能正在使用中。",
            "写入文件{0}失败：{1}",
            "无"
        };

    }
}
