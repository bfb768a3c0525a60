/*
 * Declares the numbered identifiers the report writer uses as array slots and lookup keys: table
 * kinds, text styles, fixed text entries and test technique kinds. Members take values from 0 in
 * declaration order, so a Count member placed last equals the number of entries before it and can
 * size an array.
 */
namespace WordReport
{
    enum TableId
    {
        FunctionList, //列出全部函数清单（函数名，文件名，设计/编码章节）
        CaseHeader, //不同章节的表头（目前有函数章节和简要章节） 
        CaseDesc, //测试用例表格
        CaseVar_Global, //打桩——全局变量
        CaseVar_Parameter, //打桩——局部变量
        CaseVar_Member, //打桩——成员变量
        CaseVar_Return, //打桩——返回值
        CaseVar_LocalInput, //入参测试
        CaseVar_LocalOutput, //出参测试
        CaseVar_Mock,
        CaseVar_Custom,
        CaseResult, //测试结果填写表（两个章节都有）
        TotalData, //总计

        Inte_ModuleDesc, //用例模块描述（集成测试用，模糊级别D级。用于“用例集合描述表”、“总计表”）
        Inte_CaseDesc, //用例描述（集成测试用，模糊级别D级。用于“用例描述表”）
        Inte_CaseSet, //用例集合描述表（集成测试用，模糊级别D级。用于“用例集合描述表”）
        Inte_TotalData, //总计表（集成测试用，模糊级别D级）

        LogicImage,

        NewTable1,
        NewTable2,
        NewTable3,
        NewTable5042,
        NewTable5043,
        NewTable5044,
        NewTable5045,

        /// <summary>
        /// Count is 25 here, one past NewTable5045.
        /// </summary>
        Count
    }

    enum StyleId
    {
        Normal,
        PartName,
        FileName,
        FunctionName,
        CaseName,
        LineText,
        /// <summary>
        /// ParagraphCount (6) splits the list. Members before it index WordText's paragraph
        /// templates, which are sized by it. Members after it are run styles, stored at their value
        /// minus 6.
        /// </summary>
        ParagraphCount,

        Text, //run
        CellTitleLeft,
        CellTitleMid,
        CellTextLeft,
        CellTextMid,

        TextRed,

        /// <summary>
        /// Count is 13, which covers both style groups plus the ParagraphCount marker.
        /// </summary>
        Count
    }
    //为“部门开发.docx”定义的固定用语
    enum TextId
    {
        //试验名
        DUnitTestReport = 0,//单元测试设计报告
        IntegrationReport,//集成测试设计报告
        PartName1,//工程
        PartName2,//浑元电容充放电模块
        FileNameTitle,//用例文件|
        CaseHeader,//章节标题

        //函数章节常量
        CaseName,//用例名称

        //集成用例常量
        CaseNameIntel,//用例名称/测试报告

        //固定宣言
        TestFailed,//×
        TestSuccess,//√

        //函数表常量
        FunctionList,//文件函数清单

        //集成测试文件常量（与main函数单元测试常量有重复，但为独立的，为了代码健壮性，没有统一处理）
        //集成用例常量
        Inte_PartName1,
        Inte_PartName2,
        Inte_FileNameTitle,
        Inte_CaseSet,

        FileNotFound,
        DirNotFound,
        FileUsing,
        WriteFailed,
        Nothing
    }

    enum TestTechId
    {
        CaseTechEP,
        CaseTechBV,
        CaseTechSA,
        CaseTechER,
        CaseTechDT,

        /// <summary>
        /// Count is 5, the number of technique kinds above.
        /// </summary>
        Count
    }
}
