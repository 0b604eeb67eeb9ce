/*
 * Static helpers for the rest of the program: they set the Windows clock, serialize objects to XML
 * and data contracts, load Excel sheets, pack text and hex or binary digits into 16-bit word
 * arrays, convert integers to and from big-endian bytes, build bitmaps, read disk usage and
 * compare object graphs by reflection. Most methods stand alone and share no state. The comparison
 * group is the exception: Compare_Public_Internal_Field starts Compare_Object, which passes each
 * field to Compare_Value, which recurses back into Compare_Object, and all of them share one
 * visited set keyed by reference. Three public static fields hold process-wide settings.
 */
using DevExpress.Data;
using ExcelDataReader;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Text;
using System.Xml.Serialization;

namespace BRINELIA
{
    public class CUtility_Engine
    {
        /// <summary>
        /// Sequential layout keeps the eight 16-bit fields in the order the Win32 SYSTEMTIME
        /// structure expects, so the struct can be passed by reference to SetLocalTime.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct SYSTEMTIME
        {
            public ushort wYear;
            public ushort wMonth;
            public ushort wDayOfWeek;
            public ushort wDay;
            public ushort wHour;
            public ushort wMinute;
            public ushort wSecond;
            public ushort wMilliseconds;
        }
        /// <summary>
        /// Win32 call that sets the local clock; it returns false when the operating system refuses
        /// the change.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern bool SetLocalTime(ref SYSTEMTIME _Systemtime);
        /// <summary>
        /// Builds a SYSTEMTIME from fixed-width digit strings and applies it, for example
        /// "2024","03","07","09","05","00"; any value of the wrong width returns false before
        /// anything is set.
        /// </summary>
        public static bool Set_Time(string _strYear, string _strMonth, string _strDay, string _strHour, string _strMinute, string _strSecond)
        {
            // Only widths are checked here, so digits that are out of range (month "13") still
            // reach SetLocalTime, and non-digit text makes Convert.ToUInt16 throw FormatException.
            if (4 != _strYear.Length || 2 != _strMonth.Length || 2 != _strDay.Length || 2 != _strHour.Length || 2 != _strMinute.Length || 2 != _strSecond.Length)
            {
                return false;
            }

            // wDayOfWeek and wMilliseconds stay zero because the struct is built fresh.
            SYSTEMTIME time = new SYSTEMTIME();

            time.wYear = Convert.ToUInt16(_strYear);
            time.wMonth = Convert.ToUInt16(_strMonth);
            time.wDay = Convert.ToUInt16(_strDay);
            time.wHour = Convert.ToUInt16(_strHour);
            time.wMinute = Convert.ToUInt16(_strMinute);
            time.wSecond = Convert.ToUInt16(_strSecond);

            if (!SetLocalTime(ref time))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Copies an object by writing it with DataContractSerializer into memory and reading it
        /// back, so the copy shares no references with the source graph.
        /// </summary>
        public static T Deep_Copy<T>(T _obj)
        {
            // IsSerializable is checked on the static type T, not on the runtime type that the
            // serializer later uses; null input or a T without the flag gives default(T).
            if (false == typeof(T).IsSerializable || null == _obj)
            {
                return default;
            }

            using (var stream = new MemoryStream())
            {
                var serializer = new DataContractSerializer(_obj.GetType());

                serializer.WriteObject(stream, _obj);

                // Rewinds the stream so ReadObject starts at the first byte written.
                stream.Position = 0;

                return (T)serializer.ReadObject(stream);
            }
        }
        /// <summary>
        /// _obj supplies only the target type; its contents are ignored. On any failure, including
        /// a missing file (FileMode.Open throws), the result is null and the exception text goes to
        /// _strExceptionMessage.
        /// </summary>
        public static object Xml_To_Object(object _obj, string _strFilePath, out string _strExceptionMessage)
        {
            object result = null;
            _strExceptionMessage = "";

            FileStream fileStream = null;

            try
            {
                XmlSerializer _xmlSerializer = new XmlSerializer(_obj.GetType());

                fileStream = new FileStream(_strFilePath, FileMode.Open);

                // The deserialized graph is passed through Convert.ChangeType to the runtime type
                // of _obj, and a conversion failure lands in the catch like any other error.
                result = Convert.ChangeType(_xmlSerializer.Deserialize(fileStream), _obj.GetType());
            }
            catch (Exception e)
            {
                _strExceptionMessage = e.ToString();
            }
            finally
            {
                // The stream is released on both paths; it stays null only when opening the file
                // failed.
                if (fileStream != null)
                {
                    fileStream.Close();
                    fileStream.Dispose();
                }
            }

            return result;
        }

        /// <summary>
        /// Writes _obj as XML to _strFilePath and creates or overwrites the file; it returns true
        /// on success, or false with the exception text in _strExceptionMessage.
        /// </summary>
        public static bool Object_To_Xml(object _obj, string _strFilePath, out string _strExceptionMessage)
        {
            TextWriter writer = null;
            _strExceptionMessage = "";

            try
            {
                XmlSerializer _xmlSerializer = new XmlSerializer(_obj.GetType());

                writer = new StreamWriter(_strFilePath);

                _xmlSerializer.Serialize(writer, _obj);

                // Closing and nulling on success flushes the file and keeps the finally block from
                // closing it again; on failure the writer is still non-null and is closed there.
                writer.Close();
                writer = null;

                return true;
            }
            catch (Exception e)
            {
                _strExceptionMessage = e.ToString();
            }
            finally
            {
                if (writer != null)
                {
                    writer.Close();
                    writer.Dispose();
                }
            }

            return false;
        }
        /// <summary>
        /// Returns default(T) for any parse failure, including null, empty or unknown names;
        /// matching is case-sensitive, and numeric text such as "2" also parses.
        /// </summary>
        public static T String_To_Enum<T>(string _strValue)
        {
            try
            {
                return (T)Enum.Parse(typeof(T), _strValue);
            }
            catch
            {
                return default(T);
            }
        }

        /// <summary>
        /// Process-wide flags and timing shared by every caller; nothing in this class reads them.
        /// </summary>
        public static bool m_bSimulationMode = false;
        public static uint m_nViewUpdateTime = 100;
        public static bool m_bPRIVOVIOLog = false;

        /// <summary>
        /// Returns one DataTable per worksheet in workbook order; the first row of each sheet
        /// supplies the column names. An empty path returns null, but a null path reaches File.Open
        /// and throws.
        /// </summary>
        public static List<DataTable> Load_Excel_To_DataTable(string _strFilePath)
        {
            if (String.Empty == _strFilePath)
            {
                return null;
            }

            List<DataTable> lstData = new List<DataTable>();

            using (var stream = File.Open(_strFilePath, FileMode.Open, FileAccess.Read))
            {
                // ExcelReaderFactory picks the reader from the file content, and the read-only
                // stream stays open until AsDataSet has finished.
                using (var reader = ExcelReaderFactory.CreateReader(stream))
                { 
                    var ds = reader.AsDataSet(new ExcelDataSetConfiguration()
                    {
                        ConfigureDataTable = (_) => new ExcelDataTableConfiguration()
                        {
                            UseHeaderRow = true

                        }
                    });

                    foreach (DataTable table in ds.Tables)
                    {
                        lstData.Add(table);
                    }
                }
            }

            return lstData;
        }
        /// <summary>
        /// Packs two characters into each 16-bit word, the first in the low byte and the second in
        /// the high byte, for _nLength words; text past 2 × _nLength characters is dropped.
        /// </summary>
        public static short[] String_To_Word(string _strData, uint _nLength)
        {
            short[] _arrWord = new short[_nLength];

            for (int i = 0; i < _nLength; ++i)
            {
                // Trace for "ABC" with _nLength 3: word 0 is 0x41 + 0x4200 = 0x4241, word 1 is
                // 0x43 + 0x2000 = 0x2043, and word 2 is 0x2020.
                if ((i * 2) < _strData.Length)
                {
                    _arrWord[i] = (short)_strData[i * 2];
                    if ((i * 2 + 1) < _strData.Length)
                    {
                        _arrWord[i] += (short)(_strData[i * 2 + 1] << 8);
                    }
                    else
                    {
                        // An odd final character gets a space (0x20) in its high byte.
                        _arrWord[i] += 0x2000;
                    }
                }
                else
                {
                    // Words beyond the text are filled with two spaces.
                    _arrWord[i] = 0x2020;
                }
            }

            return _arrWord;
        }

        /// <summary>
        /// Unpacks each word low byte first, reversing String_To_Word; only the low eight bits of
        /// each half are kept.
        /// </summary>
        public static string Word_To_String(short[] _arrValue)
        {
            string strResult = "";

            for (int i = 0; i < _arrValue.Length; ++i)
            {
                strResult += ((char)(_arrValue[i] & 0xff)).ToString();
                strResult += ((char)((_arrValue[i] >> 8) & 0xff)).ToString();
            }

            // Trim runs before the NUL removal, so 0x2043,0x2020 gives "C   " and then "C", while
            // "A \0" keeps its inner space and ends as "A ".
            return strResult.Trim().Replace("\0", "");
        }
        /// <summary>
        /// Reads four hex digits per word; the word count is the length rounded up to a multiple of
        /// four, so "12345" gives two words: 0x1234 and 0x0005.
        /// </summary>
        public static short[] HexaString_To_Word(string _strData)
        {
            int nLength = (_strData.Length + 3) / 4;

            short[] _arrWord = new short[nLength];

            for (int i = 0; i < nLength; ++i)
            {
                if ((i * 4) < _strData.Length)
                {
                    // A short final chunk is read as a value and not left-aligned, so "5" becomes
                    // 0x0005, not 0x5000.
                    string strSub = _strData.Substring(i * 4, Math.Min(4, _strData.Length - i * 4));

                    // Base-16 parsing into Int16 accepts "FFFF" as -1; a non-hex character throws
                    // FormatException.
                    _arrWord[i] = Convert.ToInt16(strSub, 16);
                }
                else
                {
                    _arrWord[i] = 0;
                }
            }

            return _arrWord;
        }
        /// <summary>
        /// Same chunking with a fixed result length: extra words are zero and digits past 4 ×
        /// _nLength are dropped.
        /// </summary>
        public static short[] HexaString_To_Word(string _strData, int _nLength)
        {

            short[] _arrWord = new short[_nLength];

            for (int i = 0; i < _nLength; ++i)
            {
                if ((i * 4) < _strData.Length)
                {
                    string strSub = _strData.Substring(i * 4, Math.Min(4, _strData.Length - i * 4));

                    _arrWord[i] = Convert.ToInt16(strSub, 16);
                }
                else
                {
                    _arrWord[i] = 0;
                }
            }

            return _arrWord;
        }

        /// <summary>
        /// Reads sixteen binary digits per word, rounding the count up, so an 18-digit string gives
        /// two words and the last two digits form the low bits of the second word.
        /// </summary>
        public static short[] BinaryString_To_Word(string _strData)
        {
            int nLength = (_strData.Length + 15) / 16;

            short[] _arrWord = new short[nLength];

            for (int i = 0; i < nLength; ++i)
            {
                if ((i * 16) < _strData.Length)
                {
                    string strSub = _strData.Substring(i * 16, Math.Min(16, _strData.Length - i * 16));

                    // A full 16-digit chunk starting with 1 becomes negative, for example
                    // 1000000000000000 gives -32768.
                    _arrWord[i] = Convert.ToInt16(strSub, 2);
                }
                else
                {
                    _arrWord[i] = 0;
                }
            }

            return _arrWord;
        }
        /// <summary>
        /// Fixed-length form: missing words are zero and digits past 16 × _nLength are ignored.
        /// </summary>
        public static short[] BinaryString_To_Word(string _strData, int _nLength)
        {

            short[] _arrWord = new short[_nLength];

            for (int i = 0; i < _nLength; ++i)
            {
                if ((i * 16) < _strData.Length)
                {
                    string strSub = _strData.Substring(i * 16, Math.Min(16, _strData.Length - i * 16));

                    _arrWord[i] = Convert.ToInt16(strSub, 2);
                }
                else
                {
                    _arrWord[i] = 0;
                }
            }

            return _arrWord;
        }

        /// <summary>
        /// Treats null as false, a bool as itself and the listed numeric types as true when
        /// non-zero.
        /// </summary>
        public static bool Object_To_Bool(object _object)
        {
            if (_object == null)
            {
                return false;
            }
            if (_object is bool b)
            {
                return b;
            }
            if (_object is IConvertible conv)
            {
                // Types not listed, such as byte, uint or ulong, skip this switch and end at the
                // final false. A string also skips it, because its TypeCode is String.
                switch (conv.GetTypeCode())
                {
                    case TypeCode.Int32:
                    case TypeCode.Int16:
                    case TypeCode.Int64:
                    case TypeCode.Double:
                    case TypeCode.Single:
                    case TypeCode.Decimal:
                        return conv.ToDouble(null) != 0;
                }
            }
            // For strings, "0" and blank text are false and every other text is true, so "false"
            // returns true.
            if (_object is string str)
            {
                if (str.Trim() == "0")
                {
                    return false;
                }
                return !string.IsNullOrWhiteSpace(str);
            }

            return false;

        }
        /// <summary>
        /// DirectoryInfo.Create also makes any missing parent directories; an existing directory is
        /// left alone.
        /// </summary>
        public static void Create_Directory(string _strPath)
        {
            DirectoryInfo di = new DirectoryInfo(_strPath);

            if (!di.Exists)
            {
                di.Create();
            }
        }
        /// <summary>
        /// Registers a named, typed property on a DevExpress UnboundSource collection so bound
        /// controls can show a column of that type.
        /// </summary>
        internal static void Add_UnboundSourceProperty(UnboundSourcePropertyCollection _unboundSourcePropertyCollection, string _strName, Type _type)
        {
            UnboundSourceProperty _unboundSourceProperty = new UnboundSourceProperty(_strName, _type);

            _unboundSourcePropertyCollection.Add(_unboundSourceProperty);
        }

        /// <summary>
        /// Fills the total and used byte counts and returns the used share as a percent: a total of
        /// 500 with 125 free gives 375 used and 75.
        /// </summary>
        public static float Get_Disk_Usage(string _strDrive, ref long _nTotal, ref long _nUsed)
        {
            DriveInfo _CurrentDriveInfo = new DriveInfo(_strDrive);

            if (_CurrentDriveInfo.IsReady)
            {
                _nTotal = _CurrentDriveInfo.TotalSize;
                long _nFree = _CurrentDriveInfo.TotalFreeSpace;
                _nUsed = _nTotal - _nFree;

                return ((float)_nUsed / _nTotal) * 100;
            }

            // A drive that is not ready returns 0 and leaves both ref arguments as the caller
            // passed them.
            return 0;
        }

        /// <summary>
        /// Copies raw pixel bytes into a new 32 bpp bitmap; each pixel takes four bytes in blue,
        /// green, red, unused order, and rows run top to bottom with a stride of _nWidth × 4.
        /// </summary>
        public static Bitmap Byte_Array_To_Bitmap(byte[] _arrData, int _nWidth, int _nHeight)
        {
            var bmp = new Bitmap(_nWidth, _nHeight, PixelFormat.Format32bppRgb);

            var bmpData = bmp.LockBits(new Rectangle(0, 0, _nWidth, _nHeight), ImageLockMode.WriteOnly, bmp.PixelFormat);

            // The whole input array is copied from the first scan line, so its length must not
            // exceed _nWidth × _nHeight × 4.
            Marshal.Copy(_arrData, 0, bmpData.Scan0, _arrData.Length);

            bmp.UnlockBits(bmpData);

            return bmp;
        }

        /// <summary>
        /// BitConverter follows host byte order, and the reverse turns it into big-endian on
        /// little-endian hosts: 0x1234 gives {0x12, 0x34}.
        /// </summary>
        public static byte[] Short_To_ByteArray(short _nValue)
        {
            byte[] _arrResult = BitConverter.GetBytes(_nValue);
            Array.Reverse(_arrResult);

            return _arrResult;
        }
        public static byte[] Int32_To_ByteArray(Int32 _nValue)
        {
            byte[] _arrResult = BitConverter.GetBytes(_nValue);
            Array.Reverse(_arrResult);

            return _arrResult;
        }

        public static byte[] Convert_Int64_To_Byte_Array(long _lValue)
        {
            byte[] _arrResult = BitConverter.GetBytes(_lValue);
            Array.Reverse(_arrResult);

            return _arrResult;
        }


        /// <summary>
        /// Reads a big-endian value, but reverses the caller's array in place, so the array holds
        /// its bytes reversed after the call and a second call on it reads a different value.
        /// </summary>
        public static short Byte_Array_To_Short(byte[] _arrValue)
        {
            if (_arrValue == null || _arrValue.Length < 2)
            {
                return 0;
            }

            // On an array longer than two bytes the whole array is reversed and the read starts at
            // index 0, so {0x00, 0x00, 0x12, 0x34, 0x56} yields 0x3456, taken from the last two
            // original bytes.
            Array.Reverse(_arrValue);

            return BitConverter.ToInt16(_arrValue, 0);
        }

        public static int Byte_Array_To_Int32(byte[] _arrValue)
        {
            if (_arrValue == null || _arrValue.Length < 4)
            {
                return 0;
            }

            Array.Reverse(_arrValue);

            return BitConverter.ToInt32(_arrValue, 0);
        }

        public static long Byte_Array_To_Int64(byte[] _arrValue)
        {
            if (_arrValue == null || _arrValue.Length < 8)
            {
                return 0;
            }

            Array.Reverse(_arrValue);

            return BitConverter.ToInt64(_arrValue, 0);
        }

        /// <summary>
        /// Takes an int but keeps only its low 16 bits, so 70000 becomes 4464 (0x1170) and gives
        /// {0x11, 0x70}.
        /// </summary>
        public static byte[] UShort_To_Byte_Array(int _nValue)
        {
            byte[] _arrResult = BitConverter.GetBytes((ushort)_nValue);
            Array.Reverse(_arrResult);

            return _arrResult;
        }
        /// <summary>
        /// The long is cut to its low 32 bits before conversion.
        /// </summary>
        public static byte[] UInt32_To_Byte_Array(long _lValue)
        {
            byte[] _arrResult = BitConverter.GetBytes((uint)_lValue);
            Array.Reverse(_arrResult);

            return _arrResult;
        }

        /// <summary>
        /// The long is reinterpreted as unsigned, so -1 gives eight 0xFF bytes.
        /// </summary>
        public static byte[] UInt64_To_Byte_Array(long _lValue)
        {
            byte[] _arrResult = BitConverter.GetBytes((ulong)_lValue);
            Array.Reverse(_arrResult);

            return _arrResult;
        }

        public static int Byte_Array_To_UShort(byte[] _arrValue)
        {
            if (_arrValue == null || _arrValue.Length < 2)
            {
                return 0;
            }

            Array.Reverse(_arrValue);

            return BitConverter.ToUInt16(_arrValue, 0);
        }
        public static long Byte_Array_To_UInt32(byte[] _arrValue)
        {
            if (_arrValue == null || _arrValue.Length < 4)
            {
                return 0;
            }

            Array.Reverse(_arrValue);

            return BitConverter.ToUInt32(_arrValue, 0);
        }
        /// <summary>
        /// Values above long.MaxValue come back negative after the cast from ulong.
        /// </summary>
        public static long Byte_Array_To_UInt64(byte[] _arrValue)
        {
            if (_arrValue == null || _arrValue.Length < 8)
            {
                return 0;
            }

            Array.Reverse(_arrValue);

            return (long)BitConverter.ToUInt64(_arrValue, 0);
        }


        /// <summary>
        /// Reads four big-endian bytes starting at _nStart from a copy, so the source array is not
        /// changed; {0, 0, 1, 2} at 0 gives 258. Fewer than four bytes from _nStart makes
        /// Array.Copy throw.
        /// </summary>
        public static int Byte_Array_To_Int(byte[] _arrValues, int _nStart)
        {
            byte[] _arrValue = new byte[4];

            Array.Copy(_arrValues, _nStart, _arrValue, 0, _arrValue.Length);

            Array.Reverse(_arrValue);

            return BitConverter.ToInt32(_arrValue, 0);
        }

        /// <summary>
        /// Reads 1 to 4 big-endian bytes as an unsigned value in an int, with no sign extension.
        /// </summary>
        public static int Byte_Array_To_Int(byte[] _arrValues, int _nStart, int _nSize)
        {
            if (_nSize > 4)
            {
                throw new ArgumentException("Size cannot be greater than 4 for a uint.", nameof(_nSize));
            }
            if (_arrValues.Length < _nStart + _nSize)
            {
                throw new ArgumentException("The source array does not have enough data from the starting index.");
            }

            byte[] _arrValue = new byte[4];

            // Right-aligns the bytes behind leading zeros: {0xAB, 0x01, 0x02} with start 1 and
            // size 2 fills {0, 0, 1, 2} and gives 258, and {0xFF, 0xFF} gives 65535, not -1.
            Array.Copy(_arrValues, _nStart, _arrValue, 4 - _nSize, _nSize);

            Array.Reverse(_arrValue);

            return BitConverter.ToInt32(_arrValue, 0);
        }

        public static byte[] String_To_Byte_Array(string _strValue)
        {
            return Encoding.UTF8.GetBytes(_strValue);
        }

        public static string Byte_Array_To_String(byte[] _arrValue)
        {
            return Encoding.UTF8.GetString(_arrValue);
        }

        internal static DateTime Get_DateTime()
        {
            return DateTime.Now;
        }
        /// <summary>
        /// Returns false on failure with _enumResult set to default; numeric text also parses.
        /// </summary>
        public static bool Convert_String_To_Enum<T>(string _strValue, out T _enumResult, bool _ignoreCase = false) where T : struct, Enum
        {
            return Enum.TryParse<T>(_strValue, _ignoreCase, out _enumResult);
        }

        /// <summary>
        /// Rebuilds the value as its own runtime type. An array becomes a new array of the same
        /// element type whose elements each pass through Convert.ChangeType.
        /// </summary>
        public static object Convert_Value_To_Actual_Type(object _objValue)
        {
            if (_objValue == null)
            {
                return null;
            }

            Type type = _objValue.GetType();
            
            try
            {
                if (type.IsArray)
                {
                    Type elemType = type.GetElementType();

                    Array rawArray = (Array)_objValue;
                    Array convertedArray = Array.CreateInstance(elemType, rawArray.Length);

                    for (int i = 0; i < rawArray.Length; i++)
                    {
                        // Any element that fails to convert, and any array of rank above one
                        // (GetValue(i) throws), makes the whole result null through the catch.
                        convertedArray.SetValue(Convert.ChangeType(rawArray.GetValue(i), elemType), i);
                    }

                    return convertedArray;
                }
                else
                {
                    return Convert.ChangeType(_objValue, type);
                }
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Accepts only boxed short, int or long; every other type, such as byte or uint, and null
        /// give 0.
        /// </summary>
        public static int Get_Object_Value(object _objValue)
        {
            if (_objValue == null)
            {
                return 0;
            }

            if (_objValue.GetType() == typeof(short))
            {
                return (short)_objValue;
            }
            else if (_objValue.GetType() == typeof(int))
            {
                return (int)_objValue;
            }
            else if (_objValue.GetType() == typeof(long))
            {
                // Casting a long to int keeps the low 32 bits in an unchecked context, so
                // 0x1_0000_0005 becomes 5.
                return (int)(long)_objValue;
            }

            return 0;
        }
        /// <summary>
        /// Deep-compares two objects on their public and internal instance fields only; private and
        /// protected fields never affect the result.
        /// </summary>
        public static bool Compare_Public_Internal_Field<T>(T _objA, T _objB)
        {
            return Compare_Object(_objA, _objB, new HashSet<object>(new CReference_Comparer()));
        }

        /// <summary>
        /// Returns the member names in the order Enum.GetValues gives them, sorted by underlying
        /// value, not by declaration order.
        /// </summary>
        public static List<string> Enum_To_List<T>() where T : Enum
        {
            List<string> lstResult = new List<string>();

            Array _arrEnumValue = Enum.GetValues(typeof(T));

            for (int i = 0; i < _arrEnumValue.Length; i++)
            {
                string strValue = _arrEnumValue.GetValue(i).ToString();

                lstResult.Add(strValue);
            }

            return lstResult;
        }

        /// <summary>
        /// Matches objects by reference, so distinct objects with equal values are each compared.
        /// </summary>
        private class CReference_Comparer : IEqualityComparer<object>
        {
            /// <summary>
            /// Hides object.Equals(object, object) with a reference test, so an overridden Equals
            /// on the compared type is never used.
            /// </summary>
            public new bool Equals(object _objA, object _objB)
            {
                return ReferenceEquals(_objA, _objB);
            }

            public int GetHashCode(object _obj)
            {
                // Uses the identity hash rather than any overridden GetHashCode, matching the
                // reference test in Equals.
                return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(_obj);
            }
        }

        /// <summary>
        /// _setVisited records objects already entered, so cyclic graphs end. An object met again,
        /// the same reference, counts as equal.
        /// </summary>
        private static bool Compare_Object(object _objA, object _objB, HashSet<object> _setVisited)
        {
            // On object, == tests reference identity, so two boxed values are never equal here and
            // go on to field comparison.
            if (_objA == _objB)
            {
                return true;
            }
            if (_objA == null || _objB == null)
            {
                return false;
            }
            // Only _objA is recorded, so a cycle is detected when the walk returns to an object
            // from the first graph.
            if (_setVisited.Contains(_objA))
            {
                return true;
            }

            _setVisited.Add(_objA);

            const BindingFlags _eReflectionFlags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

            Type typeA = _objA.GetType();

            // Fields come from _objA's type; if _objB has an unrelated type, GetValue on it throws
            // ArgumentException.
            FieldInfo[] _arrFieldInfo = typeA.GetFields(_eReflectionFlags);

            foreach (FieldInfo _fieldInfo in _arrFieldInfo)
            {
                bool bIsInternal = _fieldInfo.IsAssembly; // internal 이라면 true

                if (_fieldInfo.IsPublic || bIsInternal)
                {
                    object v1 = _fieldInfo.GetValue(_objA);
                    object v2 = _fieldInfo.GetValue(_objB);

                    if (false == Compare_Value(v1, v2, _setVisited))
                    {
                        return false; // 불일치
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Simple types compare with Equals, sequences compare item by item, and anything else
        /// recurses into Compare_Object.
        /// </summary>
        private static bool Compare_Value(object _objA, object _objB, HashSet<object> _setVisited)
        {
            if (_objA == _objB)
            {
                return true;
            }
            if (_objA == null || _objB == null)
            {
                return false;
            }

            Type typeA = _objA.GetType();

            // Equals on boxed values also checks the type, so a boxed int 1 and a boxed long 1 are
            // unequal; strings are caught here before they could be enumerated by character.
            if (typeA.IsPrimitive || typeA.IsEnum || typeA == typeof(string) || typeA == typeof(decimal)
                || typeA == typeof(DateTime) || typeA == typeof(DateTimeOffset) || typeA == typeof(TimeSpan) || typeA == typeof(Guid))
            {
                return _objA.Equals(_objB);
            }
            // Only _objA's type is tested; if _objB is not enumerable, the cast below throws
            // InvalidCastException.
            if (typeof(IEnumerable).IsAssignableFrom(typeA))
            {
                IEnumerable _arrCol1 = (IEnumerable)_objA;
                IEnumerable _arrCol2 = (IEnumerable)_objB;

                IEnumerator _enumerator1 = _arrCol1.GetEnumerator();
                IEnumerator _enumerator2 = _arrCol2.GetEnumerator();

                while (true)
                {
                    bool bMove1 = _enumerator1.MoveNext();
                    bool bMove2 = _enumerator2.MoveNext();

                    // Sequences of different lengths differ as soon as one enumerator ends before
                    // the other; order counts, so {1, 2} and {2, 1} differ.
                    if (bMove1 != bMove2)
                    {
                        return false;
                    }
                    if (bMove1 == true)
                    {
                        if (false == Compare_Value(_enumerator1.Current, _enumerator2.Current, _setVisited))
                        {
                            return false;
                        }
                    }
                    else
                    {
                        break;
                    }
                }

                return true;
            }

            return Compare_Object(_objA, _objB, _setVisited);
        }
    }
}
