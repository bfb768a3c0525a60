/*
 * Loads binary test-result files from a directory tree into a list of class records, each holding
 * function records, which in turn hold statistics and case-to-code entries with their cases and
 * variables. Load(dir) creates a fresh classList and LoadAll walks the tree, handing each file to
 * LoadOne. LoadOne checks the leading mark, reads the version, skips the header and passes the
 * same reader to ClassItem.Load, which calls the nested Load methods in exactly the order the
 * values sit in the stream. The version is threaded through every Load and decides which optional
 * fields are read. Every string read goes through BinaryReaderEx, which strips most control
 * characters.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;

namespace WordReport
{
    /// <summary>
    /// Shared state is classList, which in this class is created only in Load, so Load must run
    /// before LoadOne or LoadAll are called on their own, or the Add in LoadOne has no list to add
    /// to.
    /// </summary>
    class ReportDataBase
    {
        // 合并标记
        public enum Flag
        {
            /// <summary>
            /// Bit value 1 (0x01 shifted left by 0); ClassItem.flag is read as a raw int that may
            /// combine such bits.
            /// </summary>
            Integration = (0x01 << 0),    // 集成单元测试
        };

        // 子功能测试数据
        public struct FunctionStatData
        {
            public int caseCount;               // 实例数
            public int caseDriverCount;         // 用例数
            public int testCount;               // 测试次数
            public int failedCount;             // 失败次数
            public int conditionCount;          // 条件总数
            public int coveredConditionCount;   // 条件覆盖数
            public int sentenceCount;           // 判断总数
            public int coveredSentenceCount;    // 判断覆盖数
            
            public int branchCount;             // 分支总数
            public int coveredBranchCount;      // 分支覆盖数
            public int conditionValueCount;     // 真假总数
            public int coveredConditionValueCount;// 真假覆盖数
            public int mcdcCount;               // Mcdc总数
            public int coveredMcdcCount;        // Mcdc覆盖数
            public int cdcCount;                // Cdc总数
            public int coveredCdcCount;         // Cdc覆盖数
            public int pathCount;               // 路径总数
            public int coveredPathCount;        // 路径覆盖数
            
            public int rateTestTimes;           // 比率测试次数
            public int rateTestTicks;           // 比率测试时间
			
            public int autoCaseCount;           // 自动生成用例数
            public int lastRunTime;             // 最后一次运行时间
			
			public int sectionCoverRate;        // 划分测试覆盖率
			public int conditionCoverRate;      // 条件覆盖率
			public int sentenceCoverRate;       // 判断覆盖率
			
			public int branchCoverRate;         // 分支覆盖率
			public int pathCoverRate;           // 路径覆盖率
			
			public int conditionValueCoverRate;	// 条件值覆盖率
			public int mcdcCoverRate;			// MC/DC覆盖率
			public int cdcCoverRate;			// CDC覆盖率
			
			public int rateMicro;			    // 比率测试精度
			
			public int deletedBranchCount;      // 删除的分支数
			public int deletedBoleCount;        // 删除的公式数
			public int deletedLeafCount;        // 删除的叶数
			
			public String userName;         // 编码者
			public String createTime;       // 建立时间   
            public String lastTime;         // 最后更新时间  
            public String testState;        // 软件状态
            public List<int> failedCaseList;// 需修改用例
			
			private String reserved01;      // 保留
			private String reserved02;      // 保留
			private String reserved03;      // 保留
			private String reserved04;      // 保留
			private String reserved05;      // 保留
			
			private int reserved11;			// 保留
			private int reserved12;			// 保留
			private int reserved13;			// 保留
			private int reserved14;			// 保留
			private int reserved15;			// 保留
			

			/// <summary>
			/// Values are read back to back with no field names or lengths in the stream, so this
			/// order must match the writer exactly; moving or dropping one read shifts every later
			/// field and every later record. Each ReadInt32 takes four little-endian bytes, and
			/// each ReadString takes a length prefix followed by that many bytes.
			/// </summary>
			public void Load(BinaryReaderEx br, int ver)
			{
                caseCount = br.ReadInt32();
                caseDriverCount = br.ReadInt32();
                testCount = br.ReadInt32();
                failedCount = br.ReadInt32();
                conditionCount = br.ReadInt32();
                coveredConditionCount = br.ReadInt32();
                sentenceCount = br.ReadInt32();
                coveredSentenceCount = br.ReadInt32();
                
                branchCount = br.ReadInt32();
                coveredBranchCount = br.ReadInt32();
                conditionValueCount = br.ReadInt32();
                coveredConditionValueCount = br.ReadInt32();
                mcdcCount = br.ReadInt32();
                coveredMcdcCount = br.ReadInt32();
                cdcCount = br.ReadInt32();
                coveredCdcCount = br.ReadInt32();
                pathCount = br.ReadInt32();
                coveredPathCount = br.ReadInt32();
                
                rateTestTimes = br.ReadInt32();
                rateTestTicks = br.ReadInt32();
                
                autoCaseCount = br.ReadInt32();
                lastRunTime = br.ReadInt32();
                
                sectionCoverRate = br.ReadInt32();
                conditionCoverRate = br.ReadInt32();
                sentenceCoverRate = br.ReadInt32();
                
                branchCoverRate = br.ReadInt32();
                pathCoverRate = br.ReadInt32();
                
                conditionValueCoverRate = br.ReadInt32();
                mcdcCoverRate = br.ReadInt32();
                cdcCoverRate = br.ReadInt32();
                
                rateMicro = br.ReadInt32();
                
                deletedBranchCount = br.ReadInt32();
                deletedBoleCount = br.ReadInt32();
                deletedLeafCount = br.ReadInt32();
                
                userName = br.ReadString();
                createTime = br.ReadString();
                lastTime = br.ReadString();
                testState = br.ReadString();
                
                // The count comes first, then that many ints; a count of zero or a negative count
                // leaves the list empty and reads nothing more.
                failedCaseList = new List<int>();
                int failedCaseCount = br.ReadInt32();
                for (int i = 0; i < failedCaseCount; i++)
                {
                    int sIndex = br.ReadInt32();
                    failedCaseList.Add(sIndex);
                }

 				// Records from versions below 4602 end here. From 4602 on, five strings and five
 				// ints follow and must still be read so that the stream ends up at the start of
 				// the next record.
 				if (ver < 4602) return;
 
 				reserved01 = br.ReadString();
				reserved02 = br.ReadString();
				reserved03 = br.ReadString();
				reserved04 = br.ReadString();
				reserved05 = br.ReadString();
				
				reserved11 = br.ReadInt32();
				reserved12 = br.ReadInt32();
				reserved13 = br.ReadInt32();
				reserved14 = br.ReadInt32();
				reserved15 = br.ReadInt32();
			}
		}


        // 函数测试数据
        public struct FunctionItem
        {
            public String name;         // 子功能名称
            public String prototype;    // 函数原型
            public String desc;         // 函数功能描述
            public String reportPath;   // 子功能报告目录
            
            public FunctionStatData statData;// 子功能测试数据

			public String fullName;     //全称路径
			
			public List<CaseCodeItem> caseCodeList;	// 用例——代码对应列表
			
			public String failedMsg;    // 执行失败的消息
			
			private String reserved01;		// 保留
			private String reserved02;		// 保留
			private String reserved03;		// 保留
			private String reserved04;		// 保留
			private String reserved05;		// 保留
			
			private int reserved11;			// 保留
			private int reserved12;			// 保留
			private int reserved13;			// 保留
			private int reserved14;			// 保留
			private int reserved15;			// 保留
			
            /// <summary>
            /// The order is four strings, an optional full name, the statistics block, the
            /// case-to-code list, then the 4602 tail; every nested Load gets the same reader and
            /// version.
            /// </summary>
            public void Load(BinaryReaderEx br, int ver)
            {
                name = br.ReadString();
                prototype = br.ReadString();
                desc = br.ReadString();
                reportPath = br.ReadString();

                // For example, version 4500 reads fullName but stops before failedMsg, while
                // version 4400 reads neither and leaves fullName null.
                if (ver >= 4411)
                    fullName = br.ReadString();

                // statData is a struct, so the freshly created value is filled in place through
                // the field and ends up stored in this item.
                statData = new FunctionStatData();
                statData.Load(br, ver);

                caseCodeList = new List<CaseCodeItem>();
                int aSize = br.ReadInt32();
                for (int i = 0; i < aSize; ++i)
                {
                    CaseCodeItem item = new CaseCodeItem();
                    item.Load(br, ver);
                    caseCodeList.Add(item);
                }

 				// failedMsg is present only from version 4602, so older files leave it null.
 				if (ver < 4602) return;
 
 				failedMsg = br.ReadString();
 
				reserved01 = br.ReadString();
				reserved02 = br.ReadString();
				reserved03 = br.ReadString();
				reserved04 = br.ReadString();
				reserved05 = br.ReadString();
				
				reserved11 = br.ReadInt32();
				reserved12 = br.ReadInt32();
				reserved13 = br.ReadInt32();
				reserved14 = br.ReadInt32();
				reserved15 = br.ReadInt32();
            }
        }


        // 类测试数据
        public struct ClassItem
        {
            public int funcCount;               // 	测试子功能个数
            public int untestCount;             // 未测子功能个数
            public int testedCount;             // 测试子功能个数
            public int errorCount;              // 错误子功能个数
            public int shortCount;
            public int flag;                    // 单元测试标记(标记的合并)
            public String name;                 // 类名称
            public String path;                 // 代码路径
            public String fileTitle;            // 代码名称  
            public String reportPath;           // 类报告目录
            public List<FunctionItem> functionList;// 所有子功能列表
            
            
            public String userName;             // 编写者姓名                        
            public int caseCount;               // 总用例数
            public int failAssertCount;         // 失败次数
            
			private String reserved01;		// 保留
			private String reserved02;		// 保留
			private String reserved03;		// 保留
			private String reserved04;		// 保留
			private String reserved05;		// 保留
			
			private int reserved11;			// 保留
			private int reserved12;			// 保留
			private int reserved13;			// 保留
			private int reserved14;			// 保留
			private int reserved15;			// 保留

            /// <summary>
            /// The six header counts are taken as stored; caseCount, failAssertCount and userName
            /// are instead derived from the function records read below.
            /// </summary>
            public void Load(BinaryReaderEx br, int ver)
            {
                funcCount = br.ReadInt32();
                untestCount = br.ReadInt32();
                testedCount = br.ReadInt32();
                errorCount = br.ReadInt32();
                shortCount = br.ReadInt32();
                flag = br.ReadInt32();
                name = br.ReadString();
                path = br.ReadString();
                fileTitle = br.ReadString();
                reportPath = br.ReadString();
                
                // Totals start at zero and are accumulated only from the function records in the
                // loop, not read from the file.
                caseCount = 0;
                failAssertCount = 0;
                
                functionList = new List<FunctionItem>();
                int aSize = br.ReadInt32();
                for( int i = 0; i < aSize; ++ i)
                {
                    FunctionItem item = new FunctionItem();
                    item.Load(br, ver);
                    functionList.Add(item);
                    
                    // userName ends up as the last non-empty name among the functions, so names
                    // "a", "", "b" give "b"; with none, it stays null. The strings come from
                    // ReadString, which always returns a string, so Length can be read here.
                    if(item.statData.userName.Length > 0) userName = item.statData.userName;
                    // For example, two functions with case counts 3 and 5 and failed counts 1 and
                    // 0 give caseCount 8 and failAssertCount 1.
                    caseCount += item.statData.caseCount;
                    failAssertCount += item.statData.failedCount;
                }

 				if (ver < 4602) return;
 
				reserved01 = br.ReadString();
				reserved02 = br.ReadString();
				reserved03 = br.ReadString();
				reserved04 = br.ReadString();
				reserved05 = br.ReadString();
				
				reserved11 = br.ReadInt32();
				reserved12 = br.ReadInt32();
				reserved13 = br.ReadInt32();
				reserved14 = br.ReadInt32();
				reserved15 = br.ReadInt32();
            }
            
        }
        

        /// <summary>
        /// Holds one entry per file that passed the mark check, in the order LoadAll visited them.
        /// </summary>
        protected List<ClassItem> classList;

        /// <summary>
        /// Reads an int count, then that many strings, and appends them to the caller's list
        /// without clearing it; a count of zero or less adds nothing.
        /// </summary>
        private static void ReadStringList(List<String> list, BinaryReaderEx br)
        {
            int aSize = br.ReadInt32();
            for (int i = 0; i < aSize; ++i)
            {
                String str = br.ReadString();
                list.Add(str);
            }
        }

        
        /// <summary>
        /// Returns false for a missing file, a file under four bytes or a wrong mark, and true
        /// after one class record is appended. A file that passes the mark but ends early throws
        /// from the reader instead of returning false.
        /// </summary>
        public bool LoadOne(String path)
        {

            if (File.Exists(path) == false) return false;

            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                // Strings are decoded with Encoding.Default, so the text produced depends on the
                // platform's default encoding.
                BinaryReaderEx br = new BinaryReaderEx(fs, Encoding.Default);
                           
                // Files shorter than the mark, or whose first four bytes do not match it, are
                // rejected before anything else is read, which is how unrelated files in the folder
                // are skipped.
                if (fs.Length < 4) return false;
                int HEAD_MARK = br.ReadInt32();
                if (HEAD_MARK != 0x06678699) return false;

                // This version is passed down to every nested Load and picks which optional fields
                // are present: 4411 and up adds fullName, and 4602 and up adds the trailing
                // blocks.
                int ver = br.ReadInt32();
                // Eight integers of header follow the version; they are read only to advance the
                // stream.
                for( int i = 0 ; i < 8 ; ++ i) br.ReadInt32();
                
                // Only one class record is read per file, and anything after it in the file is
                // ignored.
                ClassItem cls = new ClassItem();
                cls.Load(br, ver);
                classList.Add(cls);
                return true;
            }
        }

        /// <summary>
        /// Depth first: files in a folder are loaded, in the order GetFiles returns them, before
        /// any of its subfolders. The result of LoadOne is ignored, so rejected files are skipped
        /// without notice.
        /// </summary>
        public void LoadAll(DirectoryInfo dir)
        {
            FileInfo[] fs = dir.GetFiles();
            foreach(FileInfo f in fs)
            {
                LoadOne(f.FullName);
            }
            
            DirectoryInfo[] ds = dir.GetDirectories();
            foreach(DirectoryInfo d in ds)
            {
                LoadAll(d);
            }
        }
        
        
        /// <summary>
        /// Returns false without touching classList when FindDir reports false. Otherwise the list
        /// is replaced before loading, so records from an earlier call are dropped.
        /// </summary>
        public bool Load(String dir)
        {
            if (MakerUtil.FindDir(dir) == false)
            {
                return false;
            }

            classList = new List<ClassItem>();

            DirectoryInfo dInfo = new DirectoryInfo(dir);
            LoadAll(dInfo);
            return true;
        }
        
        
        /// <summary>
        /// Nine entries indexed by CaseVarType value, so position 0 is Global and position 8 is
        /// Local; Non has no entry here.
        /// </summary>
        public string[] CaseVarTypeID = new string[] {
            "Global",        // 全局变量
            "Parameter",     // 参数
            "Member",        // 成员
            "Return",        // 返回值

            "LocalInput",    // 局部输入
            "LocalOutput",   // 局部输出
            "Mock",          // 底层输入
            "Custom",        // 自定义变量
            "Local"
        };
        
        /// <summary>
        /// Display names in the same order as CaseVarTypeID, so the same CaseVarType index selects
        /// both.
        /// </summary>
        public string[] CaseVarTypeName = new string[] {
            "全局变量",
            "参数",
            "成员变量",
            "返回值",

            "局部输入",
            "局部输出",
            "底层输入",
            "自定义变量",
            "局部变量",
        };

        /// <summary>
        /// Values 0 through 8 are the real kinds and Count equals their number, 9; Non is set far
        /// outside that range so it cannot collide with an index.
        /// </summary>
        public enum CaseVarType
        {
            Global = 0,     // 全局变量
            Parameter,      // 参数
            Member,         // 成员
            Return,         // 返回值

            LocalInput,     // 局部输入
            LocalOutput,    // 局部输出
            Mock,           // 底层输入
            Custom,         // 自定义变量
            Local,          // 局部变量
            Count = 9,

            Non	= 0x1000,   // 无
        };
        
        public struct VariableItem
        {
            public String name;                		// 变量名称
            public String eInput;                	// 环境输入
            public String eOutput;               	// 环境输出
            public String aInput;                	// 实参输入
            public String aOutput;               	// 实参输出
            public CaseVarType type;    			// 变量分类
            public String dataType;     			// 数据类型(加入pointer类型0905)
            public String dataTypeOrig;  			// 原始数据类型(加入pointer类型0905)
            
			private String reserved01;				// 保留
			private String reserved02;				// 保留
			private String reserved03;				// 保留
			private String reserved04;				// 保留
			private String reserved05;				// 保留
			
			private int reserved11;					// 保留
			private int reserved12;					// 保留
			private int reserved13;					// 保留
			private int reserved14;					// 保留
			private int reserved15;					// 保留
            
            /// <summary>
            /// The first six fields are present in every version, and the data types and reserved
            /// block are added from 4602 on.
            /// </summary>
            public void Load(BinaryReaderEx br, int ver)
            {
                name = br.ReadString();
                eInput = br.ReadString();
                eOutput = br.ReadString();
                aInput = br.ReadString();
                aOutput = br.ReadString();
                // The cast keeps whatever integer is stored, so values outside the named members
                // pass through unchanged.
                type = (CaseVarType)br.ReadInt32();

 				// Files below 4602 leave dataType and dataTypeOrig null.
 				if (ver < 4602) return;
 
				dataType = br.ReadString();
				dataTypeOrig = br.ReadString();
 
				reserved01 = br.ReadString();
				reserved02 = br.ReadString();
				reserved03 = br.ReadString();
				reserved04 = br.ReadString();
				reserved05 = br.ReadString();
				
				reserved11 = br.ReadInt32();
				reserved12 = br.ReadInt32();
				reserved13 = br.ReadInt32();
				reserved14 = br.ReadInt32();
				reserved15 = br.ReadInt32();
			}
		}
        
        public struct CaseItem
        {
            public int failedCount;     // 错误次数
            public String desc;         // 用例说明
            public List<VariableItem> varList;// 用例列表

			private String reserved01;		// 保留
			private String reserved02;		// 保留
			private String reserved03;		// 保留
			private String reserved04;		// 保留
			private String reserved05;		// 保留
			
			private int reserved11;			// 保留
			private int reserved12;			// 保留
			private int reserved13;			// 保留
			private int reserved14;			// 保留
			private int reserved15;			// 保留
            
            /// <summary>
            /// Reads the failure count, the description, then a count-prefixed list of variables,
            /// each read through VariableItem.Load with the same version.
            /// </summary>
            public void Load(BinaryReaderEx br, int ver)
            {
                failedCount = br.ReadInt32();
                desc = br.ReadString();

                varList = new List<VariableItem>();
                int aSize = br.ReadInt32();
                for (int i = 0; i < aSize; ++i)
                {
                    VariableItem varItem = new VariableItem();
                    varItem.Load(br, ver);
                    varList.Add(varItem);
                }

 				// The reserved tail is read only from 4602 on, so the next case begins right after
 				// it.
 				if (ver < 4602) return;
 
				reserved01 = br.ReadString();
				reserved02 = br.ReadString();
				reserved03 = br.ReadString();
				reserved04 = br.ReadString();
				reserved05 = br.ReadString();
				
				reserved11 = br.ReadInt32();
				reserved12 = br.ReadInt32();
				reserved13 = br.ReadInt32();
				reserved14 = br.ReadInt32();
				reserved15 = br.ReadInt32();
            }
        }
        
        
        public struct CaseCodeItem
        {
            public List<String> desc;
            public List<String> begin;
            public List<String> input;
            public List<String> run;
            public List<String> output;
            public List<String> end;
            public List<CaseItem> caseList;

			private String reserved01;		// 保留
			private String reserved02;		// 保留
			private String reserved03;		// 保留
			private String reserved04;		// 保留
			private String reserved05;		// 保留
			
			private int reserved11;			// 保留
			private int reserved12;			// 保留
			private int reserved13;			// 保留
			private int reserved14;			// 保留
			private int reserved15;			// 保留
            
            /// <summary>
            /// Six count-prefixed string lists are read in the fixed order desc, begin, input, run,
            /// output, end, followed by a count-prefixed list of cases.
            /// </summary>
            public void Load(BinaryReaderEx br, int ver)
            {
                // Each list is created before ReadStringList runs, because that method only
                // appends to the list it is given.
                desc = new List<String>();
                begin = new List<String>();
                input = new List<String>();
                run = new List<String>();
                output = new List<String>();
                end = new List<String>();

                ReadStringList(desc, br);
                ReadStringList(begin, br);
                ReadStringList(input, br);
                ReadStringList(run, br);
                ReadStringList(output, br);
                ReadStringList(end, br);

                caseList = new List<CaseItem>();
                int aSize = br.ReadInt32();
                for (int i = 0; i < aSize; ++i)
                {
                    CaseItem ci = new CaseItem();
                    ci.Load(br, ver);
                    caseList.Add(ci);
                }

 				// As in the other records, the reserved tail must be consumed from 4602 on so that
 				// the next entry in caseCodeList starts aligned.
 				if (ver < 4602) return;
 
				reserved01 = br.ReadString();
				reserved02 = br.ReadString();
				reserved03 = br.ReadString();
				reserved04 = br.ReadString();
				reserved05 = br.ReadString();
				
				reserved11 = br.ReadInt32();
				reserved12 = br.ReadInt32();
				reserved13 = br.ReadInt32();
				reserved14 = br.ReadInt32();
				reserved15 = br.ReadInt32();
            }
        }
        

        /// <summary>
        /// Overriding ReadString makes every string read by the Load methods pass through
        /// CleanupString; numeric reads are not affected.
        /// </summary>
        public class BinaryReaderEx : BinaryReader
        {
            public BinaryReaderEx(Stream input, Encoding encoding)
                : base(input, encoding)
            {
            }
            
            public static string CleanupString(String str) 
            {
                string text = "";
                foreach (char ch in str) 
                {
                    int num = ch;
                    if ( (num >= 0 && num <= 8 || num >= 11 && num <= 12) || (num >= 14 && num < 32) )
                    {
                        continue;
                    }

                    text = text + ch;
                }
                return text;
            }
            
            /// <summary>
            /// The base read consumes the full length-prefixed byte run before cleanup, so removing
            /// characters changes only the returned text and never the stream position.
            /// </summary>
            public override string ReadString() 
            {
                return CleanupString(base.ReadString());
            }
        }
        
    }
}
