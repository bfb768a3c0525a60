using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;

namespace WordReport
{
    class TestTech
    {
        static string[] TestTechName = { "等价类划分法", "边界值分析法", "决策表法", "错误猜测法", "结构分析法" };
        static string[] TestTechNameShort = { "等", "边", "决", "错", "结" };
        /// <summary>
        /// Matches a full name first, then expands a one-character short name to its full name, and
        /// returns whether either was found. An empty string becomes the first name.
        /// </summary>
        public static bool GetTestTechName(ref string text)
        {
            // 查找全名
            for (int i = 0; i < (int)TestTechId.Count; i++)
            {
                if (text == TestTechName[i])
                {
                    return true;
                }
            }

            // 查找简写
            for (int i = 0; i < (int)TestTechId.Count; i++)
            {
                if (text == TestTechNameShort[i])
                {
                    text = TestTechName[i];
                    return true;
                }
            }

            // 没找到
            if (text.Length == 0) text = TestTechName[0];
            // Unrecognised text is left as it was, and the method returns false.
            return false;
        }
    }
}
