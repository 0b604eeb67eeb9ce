/*
 * xUnit facts pinning down what callers can expect from the CUtility_Engine helpers: clock
 * setting, copying, XML and enum parsing, workbook loading, word and byte packing, loose value
 * reading, disk usage, bitmaps and field-by-field comparison. EStep, CRecipe and CNode are the
 * inputs the facts feed in. No fact shares state with another, and each file-system fact works
 * under a fresh directory from Temp_Path.
 */
using BRINELIA;
using DevExpress.Data;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using Xunit;

namespace BRINELIA.Tests
{
    /// <summary>
    /// Enum_To_List is expected to return these names in declared order, and String_To_Enum falls
    /// back to Idle, the zero value, for an unknown name.
    /// </summary>
    public enum EStep
    {
        Idle,
        Run,
        Stop
    }

    /// <summary>
    /// With the attribute, public fields and an implicit parameterless constructor, this is the
    /// type the copy and XML facts expect back intact; CNode has neither the attribute nor such a
    /// constructor, and Deep_Copy is expected to return null for it.
    /// </summary>
    [Serializable]
    public class CRecipe
    {
        public string m_strName;
        public int m_nTemperature;
        public List<int> m_lstStep = new List<int>();
    }

    /// <summary>
    /// Gives the comparison fact a private field to ignore, a self-typed link for cycles and nested
    /// nodes, a list of value tuples and a DateTime.
    /// </summary>
    public class CNode
    {
        public int m_nValue;
        internal List<string> m_lstName = new List<string>();
        private int m_nHidden;
        public CNode m_next;
        public List<(int, int)> m_lstPoint = new List<(int, int)>();
        public DateTime m_dtTime;

        public CNode(int _nHidden)
        {
            m_nHidden = _nHidden;
        }
    }

    public class CUtility_Engine_Test
    {
        /// <summary>
        /// Names a file inside a new directory under the temp folder, made unique by a Guid; the
        /// directory is not created here, and the XML error fact relies on that.
        /// </summary>
        private static string Temp_Path(string _strName)
        {
            return Path.Combine(Path.GetTempPath(), "BRINELIA_" + Guid.NewGuid().ToString("N"), _strName);
        }

        [Fact]
        public void Set_Time_Answers_For_A_Real_Time_And_Refuses_Others()
        {
            // A real date and time gives true; 30 February and a two-digit year both give false.
            Assert.True(CUtility_Engine.Set_Time("2026", "12", "13", "10", "20", "30"));
            Assert.False(CUtility_Engine.Set_Time("2026", "02", "30", "10", "20", "30"));
            Assert.False(CUtility_Engine.Set_Time("26", "12", "13", "10", "20", "30"));
        }

        [Fact]
        public void Deep_Copy_Copies_The_Graph_And_Refuses_What_It_Cannot_Copy()
        {
            CRecipe recipe = new CRecipe { m_strName = "Bake", m_nTemperature = 180 };
            recipe.m_lstStep.Add(3);

            CRecipe copy = CUtility_Engine.Deep_Copy(recipe);

            Assert.NotSame(recipe, copy);
            Assert.NotSame(recipe.m_lstStep, copy.m_lstStep);
            Assert.Equal("Bake", copy.m_strName);
            Assert.Equal(180, copy.m_nTemperature);
            Assert.Equal(new[] { 3 }, copy.m_lstStep);
            Assert.Null(CUtility_Engine.Deep_Copy<CRecipe>(null));
            Assert.Null(CUtility_Engine.Deep_Copy(new CNode(1)));
        }

        [Fact]
        public void Object_To_Xml_And_Back_Keeps_The_Values()
        {
            string strPath = Temp_Path("recipe.xml");
            CUtility_Engine.Create_Directory(Path.GetDirectoryName(strPath));
            CRecipe recipe = new CRecipe { m_strName = "Cool", m_nTemperature = -5 };
            recipe.m_lstStep.AddRange(new[] { 1, 2 });

            Assert.True(CUtility_Engine.Object_To_Xml(recipe, strPath, out string strMessage));
            Assert.Equal("", strMessage);

            CRecipe loaded = (CRecipe)CUtility_Engine.Xml_To_Object(new CRecipe(), strPath, out strMessage);

            Assert.Equal("", strMessage);
            Assert.Equal("Cool", loaded.m_strName);
            Assert.Equal(-5, loaded.m_nTemperature);
            Assert.Equal(new[] { 1, 2 }, loaded.m_lstStep);
        }

        [Fact]
        public void Xml_Errors_Come_Back_As_Messages()
        {
            string strPath = Temp_Path("missing.xml");

            // The directory was never made, so reading gives null and writing gives false, each
            // with a message naming the not-found exception instead of throwing.
            Assert.Null(CUtility_Engine.Xml_To_Object(new CRecipe(), strPath, out string strMessage));
            Assert.Contains("NotFoundException", strMessage);
            Assert.False(CUtility_Engine.Object_To_Xml(new CRecipe(), strPath, out strMessage));
            Assert.Contains("NotFoundException", strMessage);
        }

        [Fact]
        public void Enum_Names_Turn_Into_Values_And_Back()
        {
            Assert.Equal(EStep.Run, CUtility_Engine.String_To_Enum<EStep>("Run"));
            Assert.Equal(EStep.Idle, CUtility_Engine.String_To_Enum<EStep>("Jump"));
            // The trailing true makes the match ignore case, so "stop" finds Stop; by default the
            // match is case-sensitive and the same text fails.
            Assert.True(CUtility_Engine.Convert_String_To_Enum("stop", out EStep eStep, true));
            Assert.Equal(EStep.Stop, eStep);
            Assert.False(CUtility_Engine.Convert_String_To_Enum("stop", out eStep));
            Assert.Equal(new[] { "Idle", "Run", "Stop" }, CUtility_Engine.Enum_To_List<EStep>());
        }

        [Fact]
        public void Load_Excel_To_DataTable_Reads_Every_Sheet_Under_Its_Header()
        {
            List<DataTable> lstTable = CUtility_Engine.Load_Excel_To_DataTable(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "recipe.xlsx"));

            Assert.Equal(new[] { "Recipe", "Steps" }, lstTable.Select(_table => _table.TableName));
            DataTable recipe = lstTable[0];
            Assert.Equal(new[] { "Name", "Temperature", "Enabled" }, recipe.Columns.Cast<DataColumn>().Select(_column => _column.ColumnName));
            Assert.Equal(2, recipe.Rows.Count);
            // The first row of each sheet becomes the column names; numbers arrive as double,
            // booleans as bool and an empty cell as DBNull, and an empty path gives null.
            Assert.Equal(new object[] { "Bake", 180.0, true }, recipe.Rows[0].ItemArray);
            Assert.Equal(new object[] { "Cool", DBNull.Value, false }, recipe.Rows[1].ItemArray);
            Assert.Equal(new object[] { 1.0, 30.5 }, lstTable[1].Rows.Cast<DataRow>().Single().ItemArray);
            Assert.Null(CUtility_Engine.Load_Excel_To_DataTable(""));
        }

        [Fact]
        public void String_To_Word_Packs_Two_Characters_A_Word_And_Word_To_String_Reads_Them()
        {
            short[] arrWord = CUtility_Engine.String_To_Word("ABC", 3);

            // The first character of each pair goes in the low byte: 'A' 0x41 and 'B' 0x42 give
            // 0x4241; words past the text are padded with spaces (0x20), which reading back drops.
            Assert.Equal(new short[] { 0x4241, 0x2043, 0x2020 }, arrWord);
            Assert.Equal("ABC", CUtility_Engine.Word_To_String(arrWord));
            // A count of 1 keeps only the first two characters; a zero high byte, as in 0x0041,
            // ends the text.
            Assert.Equal(new short[] { 0x4241 }, CUtility_Engine.String_To_Word("ABC", 1));
            Assert.Equal("A", CUtility_Engine.Word_To_String(new short[] { 0x0041 }));
        }

        [Fact]
        public void Digit_Strings_Turn_Into_Words()
        {
            // Each four hex digits make one word and a short tail becomes its own word: "12345"
            // gives 0x1234, 0x0005; a count pads with zero words or drops the rest.
            Assert.Equal(new short[] { 0x1234, 0x0005 }, CUtility_Engine.HexaString_To_Word("12345"));
            Assert.Equal(new short[] { -1 }, CUtility_Engine.HexaString_To_Word("FFFF"));
            Assert.Equal(new short[] { 0x00AB, 0, 0 }, CUtility_Engine.HexaString_To_Word("00AB", 3));
            Assert.Equal(new short[] { 0x1234 }, CUtility_Engine.HexaString_To_Word("12345678", 1));
            // Binary digits go sixteen to a word: 1000000000000001 is 0x8001, the short -32767,
            // and the tail 101 is 5; with a count of 1, digits past the first 16 are dropped.
            Assert.Equal(new short[] { -32767, 5 }, CUtility_Engine.BinaryString_To_Word("1000000000000001101"));
            Assert.Equal(new short[] { 5, 0 }, CUtility_Engine.BinaryString_To_Word("101", 2));
            Assert.Equal(new short[] { 1 }, CUtility_Engine.BinaryString_To_Word("00000000000000011", 1));
        }

        [Fact]
        public void Loosely_Typed_Values_Are_Read_By_Their_Rules()
        {
            // Bools, nonzero ints and "yes" read as true; 0.0, a byte of 1, " 0 ", blank text and
            // null read as false.
            Assert.True(CUtility_Engine.Object_To_Bool(true));
            Assert.True(CUtility_Engine.Object_To_Bool(2));
            Assert.False(CUtility_Engine.Object_To_Bool(0.0));
            Assert.False(CUtility_Engine.Object_To_Bool((byte)1));
            Assert.True(CUtility_Engine.Object_To_Bool("yes"));
            Assert.False(CUtility_Engine.Object_To_Bool(" 0 "));
            Assert.False(CUtility_Engine.Object_To_Bool(" "));
            Assert.False(CUtility_Engine.Object_To_Bool(null));

            // A long keeps its low 32 bits (0x100000005 gives 5), and text gives 0 rather than
            // being parsed.
            Assert.Equal(-3, CUtility_Engine.Get_Object_Value((short)-3));
            Assert.Equal(7, CUtility_Engine.Get_Object_Value(7));
            Assert.Equal(5, CUtility_Engine.Get_Object_Value(0x100000005L));
            Assert.Equal(0, CUtility_Engine.Get_Object_Value("7"));

            // An int array comes back equal but as a separate array, and an array of nullable ints
            // gives null.
            Assert.Equal(5, CUtility_Engine.Convert_Value_To_Actual_Type(5));
            int[] arrValue = { 1, 2 };
            object converted = CUtility_Engine.Convert_Value_To_Actual_Type(arrValue);
            Assert.NotSame(arrValue, converted);
            Assert.Equal(arrValue, converted);
            Assert.Null(CUtility_Engine.Convert_Value_To_Actual_Type(new int?[] { 1 }));
        }

        [Fact]
        public void Create_Directory_Makes_Every_Missing_Level()
        {
            string strPath = Temp_Path(Path.Combine("a", "b"));

            CUtility_Engine.Create_Directory(strPath);
            CUtility_Engine.Create_Directory(strPath);

            Assert.True(Directory.Exists(strPath));
        }

        [Fact]
        public void Add_UnboundSourceProperty_Adds_A_Typed_Column()
        {
            UnboundSourcePropertyCollection collection = new UnboundSourcePropertyCollection();

            CUtility_Engine.Add_UnboundSourceProperty(collection, "Temperature", typeof(double));

            Assert.Equal("Temperature", collection.Single().Name);
            Assert.Equal(typeof(double), collection.Single().Type);
        }

        [Fact]
        public void Get_Disk_Usage_Measures_The_Root_Mount()
        {
            long nTotal = 0;
            long nUsed = -1;

            // nUsed starts at -1, so the range check proves it was written; the percentage must
            // equal 100 × used ÷ total to three places.
            float fPercent = CUtility_Engine.Get_Disk_Usage("/", ref nTotal, ref nUsed);

            Assert.True(nTotal > 0);
            Assert.InRange(nUsed, 0, nTotal);
            Assert.Equal(100.0 * nUsed / nTotal, fPercent, 3);
        }

        [Fact]
        public void Byte_Array_To_Bitmap_Lays_Out_Blue_Green_Red_Pixels()
        {
            // Two pixels of four bytes each in blue, green, red order: the first is red 0x30,
            // green 0x20, blue 0x10, and the second is pure blue. Both read back opaque, though
            // each fourth byte is 0.
            byte[] arrData = { 0x10, 0x20, 0x30, 0, 0xFF, 0, 0, 0 };

            using (Bitmap bmp = CUtility_Engine.Byte_Array_To_Bitmap(arrData, 2, 1))
            {
                Assert.Equal(Color.FromArgb(0x30, 0x20, 0x10).ToArgb(), bmp.GetPixel(0, 0).ToArgb());
                Assert.Equal(Color.FromArgb(0, 0, 0xFF).ToArgb(), bmp.GetPixel(1, 0).ToArgb());
            }
        }

        [Fact]
        public void Integers_Go_To_Big_Endian_Bytes_And_Back()
        {
            // Most significant byte first: -2 gives FF FE. The unsigned writers keep only their
            // width's low bits, so 70000 (0x11170) gives 11 70.
            Assert.Equal(new byte[] { 0xFF, 0xFE }, CUtility_Engine.Short_To_ByteArray(-2));
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, CUtility_Engine.Int32_To_ByteArray(0x01020304));
            Assert.Equal(new byte[] { 0, 0, 0, 0, 0, 0, 1, 2 }, CUtility_Engine.Convert_Int64_To_Byte_Array(0x0102));
            Assert.Equal(new byte[] { 0x11, 0x70 }, CUtility_Engine.UShort_To_Byte_Array(70000));
            Assert.Equal(new byte[] { 0xFF, 0xFF, 0xFF, 0xFE }, CUtility_Engine.UInt32_To_Byte_Array(0x1FFFFFFFEL));
            Assert.Equal(new byte[] { 0x80, 0, 0, 0, 0, 0, 0, 1 }, CUtility_Engine.UInt64_To_Byte_Array(long.MinValue + 1));

            Assert.Equal(-2, CUtility_Engine.Byte_Array_To_Short(new byte[] { 0xFF, 0xFE }));
            Assert.Equal(0x01020304, CUtility_Engine.Byte_Array_To_Int32(new byte[] { 1, 2, 3, 4 }));
            Assert.Equal(0x0102, CUtility_Engine.Byte_Array_To_Int64(new byte[] { 0, 0, 0, 0, 0, 0, 1, 2 }));
            Assert.Equal(0xFFFE, CUtility_Engine.Byte_Array_To_UShort(new byte[] { 0xFF, 0xFE }));
            Assert.Equal(0xFFFFFFFEL, CUtility_Engine.Byte_Array_To_UInt32(new byte[] { 0xFF, 0xFF, 0xFF, 0xFE }));
            Assert.Equal(long.MinValue + 1, CUtility_Engine.Byte_Array_To_UInt64(new byte[] { 0x80, 0, 0, 0, 0, 0, 0, 1 }));
            // A too-short or null array reads as 0 instead of throwing.
            Assert.Equal(0, CUtility_Engine.Byte_Array_To_Int32(new byte[3]));
            Assert.Equal(0, CUtility_Engine.Byte_Array_To_Short(null));

            // Offset 1 skips the 9 and the default length is 4; length 2 reads 01 02 as 258. A
            // length over 4 bytes, or one running past the end, throws.
            Assert.Equal(0x01020304, CUtility_Engine.Byte_Array_To_Int(new byte[] { 9, 1, 2, 3, 4 }, 1));
            Assert.Equal(258, CUtility_Engine.Byte_Array_To_Int(new byte[] { 9, 1, 2 }, 1, 2));
            Assert.Throws<ArgumentException>(() => CUtility_Engine.Byte_Array_To_Int(new byte[8], 0, 5));
            Assert.Throws<ArgumentException>(() => CUtility_Engine.Byte_Array_To_Int(new byte[3], 2, 2));
        }

        [Fact]
        public void Text_Goes_To_Utf8_Bytes_And_Back()
        {
            // UTF-8 spends one byte on A, two on é and three on 온.
            byte[] arrValue = CUtility_Engine.String_To_Byte_Array("Aé온");

            Assert.Equal(new byte[] { 0x41, 0xC3, 0xA9, 0xEC, 0x98, 0xA8 }, arrValue);
            Assert.Equal("Aé온", CUtility_Engine.Byte_Array_To_String(arrValue));
        }

        [Fact]
        public void Compare_Public_Internal_Field_Follows_Fields_But_Not_Private_Ones()
        {
            CNode nodeA = new CNode(1) { m_nValue = 5 };
            CNode nodeB = new CNode(2) { m_nValue = 5 };
            nodeA.m_lstName.Add("x");
            nodeB.m_lstName.Add("x");
            nodeA.m_next = nodeA;
            nodeB.m_next = nodeB;

            // Only the private field differs and each node links to itself, yet the two must
            // compare equal, so the comparison has to finish despite the cycle.
            Assert.True(CUtility_Engine.Compare_Public_Internal_Field(nodeA, nodeB));

            nodeB.m_lstName.Add("y");
            Assert.False(CUtility_Engine.Compare_Public_Internal_Field(nodeA, nodeB));

            nodeB.m_lstName.RemoveAt(1);
            nodeA.m_next = new CNode(0) { m_nValue = 1 };
            nodeB.m_next = new CNode(0) { m_nValue = 2 };
            // Linked nodes are compared by their fields, so values that differ one level down make
            // the result false.
            Assert.False(CUtility_Engine.Compare_Public_Internal_Field(nodeA, nodeB));

            // Two equal structs in A's list are each compared with B's element at the same place.
            nodeB.m_next = nodeA.m_next;
            nodeA.m_lstPoint.AddRange(new[] { (1, 1), (1, 1) });
            nodeB.m_lstPoint.AddRange(new[] { (1, 1), (2, 2) });
            Assert.False(CUtility_Engine.Compare_Public_Internal_Field(nodeA, nodeB));

            // A DateTime keeps its value in private fields, but is still compared.
            nodeB.m_lstPoint[1] = (1, 1);
            nodeB.m_dtTime = new DateTime(2026, 12, 13);
            Assert.False(CUtility_Engine.Compare_Public_Internal_Field(nodeA, nodeB));
            nodeA.m_dtTime = nodeB.m_dtTime;
            Assert.True(CUtility_Engine.Compare_Public_Internal_Field(nodeA, nodeB));
        }
    }
}
