using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;

namespace telbenix.common
{
    /// <summary>
    /// <br>Description: 数据格式转换类</br>
    /// </summary>
    public static class JsonHelper
    {
        /// <summary>
        /// 将对象序列化为Json字符串
        /// </summary>
        public static string ToJson(this object obj)
        {
            // Uses Json.NET's default settings, so public members are written under their own
            // names.
            return JsonConvert.SerializeObject(obj);
        }

        /// <summary>
        /// 将DataTable转换成Json格式
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static string DT2JSON(DataTable dt)
        {
            // A null table gives an empty string rather than "[]"; a table with no rows gives
            // "[]".
            StringBuilder strJSON = new StringBuilder();
            if (dt != null)
            {
                // The opening "[" here and the closing "]" after the loop have to stay paired.
                strJSON.Append("[");
                for (int irow = 0; irow < dt.Rows.Count; irow++)
                {
                    strJSON.Append("{");
                    for (int icol = 0; icol < dt.Columns.Count; icol++)
                    {
                        // Column names are written as they are, without the escaping that
                        // String2JSON applies to values. Example: one column "a" with rows 1 and
                        // "x" gives [{"a":1},{"a":"x"}].
                        strJSON.Append("\"" + dt.Columns[icol].ColumnName + "\":");
                        strJSON.Append(Obj2JSON(dt.Rows[irow][icol]));
                        if (icol < dt.Columns.Count - 1)
                        {
                            strJSON.Append(",");
                        }
                    }
                    if (irow < dt.Rows.Count - 1)
                        strJSON.Append("},");
                    else
                        strJSON.Append("}");
                }
                strJSON.Append("]");
            }
            return strJSON.ToString();
        }

        /// <summary>
        /// 将对象转为json对象，支持int、string、DetaTable、DateTime、decimal,支持根据类型做出转换，否则构造\"????\"返回
        /// </summary>
        /// <param name="jobj">object</param>
        /// <returns>json字符串</returns>
        public static string Obj2JSON(object jobj)
        {
            if (jobj == null)
            {
                return "null";
            }

            // Dispatch is on the full runtime type name, so a boxed Single or UInt32 falls through
            // to "????". A DBNull from a database cell becomes null.
            String vType = jobj.GetType().ToString();
            if (vType == "System.Int32") return ((int)jobj).ToString();
            else if (vType == "System.Int16") return ((Int16)jobj).ToString();
            else if (vType == "System.Int64") return ((Int64)jobj).ToString();
            else if (vType == "System.Double") return ((Double)jobj).ToString(System.Globalization.CultureInfo.InvariantCulture);
            else if (vType == "System.Decimal") return ((decimal)jobj).ToString(System.Globalization.CultureInfo.InvariantCulture);
            else if (vType == "System.Byte") return ((byte)jobj).ToString();
            else if (vType == "System.Guid") return "\"" + (Guid)jobj + "\"";
            else if (vType == "System.Boolean") return ((bool)jobj).ToString().ToLower();
            else if (vType == "System.DateTime") return DateTime2JSON((DateTime)jobj);
            else if (vType == "System.DBNull") return "null";
            else if (vType == "System.Data.DataTable") return DT2JSON((DataTable)jobj);
            else if (vType == "System.String") return String2JSON((String)jobj);
            else return "\"????\"";
        }

        /// <summary>
        /// 将String转为json格式
        /// </summary>
        /// <param name="s">字符串</param>
        /// <returns>json字符串</returns>
        public static string String2JSON(String s)
        {
            if (s == null) return "null";
            if (s.Length == 0) return "\"\"";

            int iLenth = s.Length;
            // Capacity is only a starting size; escapes grow the builder past it as needed.
            StringBuilder sb = new StringBuilder(iLenth + 4);
            char c;
            int i;
            string t = "";
            for (i = 0; i < iLenth; i += 1)
            {
                c = s[i];
                // The slash is escaped too, giving \/, which JSON parsers read back as /.
                if (('\\' == c) || ('"' == c) || ('/' == c))
                {
                    sb.Append('\\');
                    sb.Append(c);
                }
                else if ('\b' == c)
                    sb.Append("\\b");
                else if ('\t' == c)
                    sb.Append("\\t");
                else if ('\n' == c)
                    sb.Append("\\n");
                else if ('\f' == c) sb.Append("\\f");
                else if ('\r' == c)
                    sb.Append("\\r");
                else
                {
                    // This branch handles control characters below space that are not listed
                    // above: each is written as \u and its code in four hex digits.
                    if (c < ' ')
                    {
                        t = "000" + ((int)c).ToString("x");

                        // The last four characters are kept, so "000" + "1b" gives "001b".
                        sb.Append("\\u" + t.Substring(t.Length - 4));
                    }
                    else
                    {
                        sb.Append(c);
                    }
                }
            }

            return "\"" + sb.ToString() + "\"";
        }


        /// <summary>
        /// 将DateTime类型转化为js的Date类型
        /// </summary>
        /// <param name="dte">DateTime</param>
        /// <returns></returns>
        public static string DateTime2JSON(DateTime dte)
        {
            // DateTime.ToString uses the current culture, so the text follows the machine's
            // regional settings rather than a fixed pattern.
            return "\"" + dte.ToString() + "\"";
        }

        /// <summary>
        /// 从数据行集合中返回对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static List<T> GetList<T>(DataTable dt) where T : class, new()
        {
            List<T> list = new List<T>();
            if (dt != null)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // T needs a parameterless constructor for this new instance on each row.
                    T model = new T();
                    foreach (PropertyInfo pi in model.GetType().GetProperties())
                    {
                        // Each property whose name matches a column receives the cell's ToString
                        // text, so matched properties must be string-typed. A DBNull cell gives
                        // "", and properties without a column keep their defaults.
                        if (dr.Table.Columns.Contains(pi.Name))
                            pi.SetValue(model, dr[pi.Name].ToString(), null);
                    }
                    list.Add(model);
                }
            }
            return list;
        }


        /// <summary>
        /// 实体类转换为table;
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public static DataTable ListToDataTable(IList list)
        {

            DataTable result = new DataTable();



            if (list.Count > 0)
            {
                // Columns come from the first element's runtime type, and every element is read
                // with that same PropertyInfo array, so all elements must share its properties. An
                // empty list yields a table with no columns.
                PropertyInfo[] propertys = list[0].GetType().GetProperties();

                foreach (PropertyInfo pi in propertys)
                {
                    Type columnType = pi.PropertyType;



                    if ((columnType.IsGenericType) && (columnType.GetGenericTypeDefinition() == typeof(Nullable<>)))
                    {
                        // A DataColumn cannot take Nullable<T>, so an int? property becomes an int
                        // column.
                        columnType = columnType.GetGenericArguments()[0];
                    }

                    result.Columns.Add(pi.Name, columnType);

                }



                for (int i = 0; i < list.Count; i++)
                {

                    ArrayList tempList = new ArrayList();

                    foreach (PropertyInfo pi in propertys)
                    {
                        object obj = pi.GetValue(list[i], null);

                        tempList.Add(obj);

                    }

                    object[] array = tempList.ToArray();



                    // Values go in property order, which matches the column order. Passing true
                    // accepts each row, so its state is Unchanged.
                    result.LoadDataRow(array, true);

                }

            }



            return result;

        }


        public static DataTable ToDataTable(string dtName, string json)
        {
            DataTable dt = new DataTable(dtName);
            try
            {
                // Expects a JSON array of objects; for other shapes Json.NET throws, and the catch
                // below rethrows the exception unchanged.
                List<Dictionary<string, object>> rows = JsonConvert.DeserializeObject<List<Dictionary<string, object>>>(json);
                if (rows != null && rows.Count > 0)
                {
                    foreach (var d in rows)
                    {
                        // An empty object stops the scan and returns the rows read so far.
                        if (d.Keys.Count() == 0) return dt;

                        if (dt.Columns.Count == 0)
                        {
                            foreach (var k in d.Keys)
                                dt.Columns.Add(k, d[k] == null ? "".GetType() : d[k].GetType());
                        }

                        DataRow row = dt.NewRow();
                        // A column whose key is missing from this object keeps DBNull in the new
                        // row.
                        foreach (var k in d.Keys)
                            row[k] = d[k] ?? DBNull.Value;
                        dt.Rows.Add(row);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            return dt;
        }


        public static DataTable ToDataTable(string dtName, string json, string[] arrColumns)
        {
            DataTable dt = new DataTable(dtName);
            try
            {
                List<Dictionary<string, object>> rows = JsonConvert.DeserializeObject<List<Dictionary<string, object>>>(json);
                if (rows != null && rows.Count > 0)
                {
                    foreach (var d in rows)
                    {
                        if (d.Keys.Count() == 0) return dt;

                        if (dt.Columns.Count == 0)
                        {
                            foreach (var k in arrColumns)
                                dt.Columns.Add(k, (!d.ContainsKey(k) ? "".GetType() : d[k] == null ? "".GetType() : d[k].GetType()));
                        }

                        DataRow row = dt.NewRow();
                        foreach (var k in arrColumns)
                        {

                            if (d.ContainsKey(k))
                            {
                                // Keys that are not in arrColumns are ignored.
                                row[k] = d[k] ?? DBNull.Value;
                            }
                            else
                            {
                                // A key absent from this object is filled with "-1" instead of
                                // DBNull.
                                row[k] = "-1";
                            }
                        }

                        dt.Rows.Add(row);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            return dt;
        }



        /// <summary> 
        /// Json格式的字符串转换为DataTable 
        /// 该方法主要是利用正则表达式实现 
        /// </summary> 
        /// <param name="strJson"></param> 
        /// <returns></returns> 
        public static DataTable JsonToDataTable(string dtName, string strJson)
        {
            // Marks the structure for the splits below: a comma before a quote becomes * (between
            // cells), and a quote before a colon becomes "# (between key and value). Example:
            // [{"a":"x","b":2}] becomes [{"a"#"x"*"b"#2}].
            strJson = strJson.Replace(",\"", "*\"").Replace("\":", "\"#");


            DataTable tb = null;

            // Only the text between the first [ and the next ] is kept, so the input must be a
            // single flat array.
            strJson = strJson.Substring(strJson.IndexOf("[") + 1);
            strJson = strJson.Substring(0, strJson.IndexOf("]"));
            // Matches each brace body without its braces; the example gives "a"#"x"*"b"#2, which
            // splits into "a"#"x" and "b"#2.
            Regex rg = new Regex(@"(?<={)[^}]+(?=})");

            MatchCollection mc = rg.Matches(strJson);
            for (int i = 0; i < mc.Count; i++)
            {
                string strRow = mc[i].Value;
                string[] strRows = strRow.Split('*');
                if (tb == null)
                {
                    tb = new DataTable();
                    tb.TableName = dtName;
                    foreach (string str in strRows)
                    {
                        DataColumn dc = new DataColumn();
                        string[] strCell = str.Split('#');

                        // Names from the first object define the columns, with their surrounding
                        // quotes stripped; the columns keep the default string type.
                        if (strCell[0].Substring(0, 1) == "\"")
                        {
                            dc.ColumnName = strCell[0].Substring(1, strCell[0].Length - 2);
                        }
                        else
                        {
                            dc.ColumnName = strCell[0];
                        }
                        tb.Columns.Add(dc);
                    }
                    tb.AcceptChanges();
                }

                DataRow dr = tb.NewRow();
                for (int r = 0; r < strRows.Length; r++)
                {
                    // Cells are filled by position from the text after the first #. The text is
                    // trimmed, full-width commas and colons become ASCII, and every double quote
                    // is removed; the example row gets x and 2.
                    dr[r] = strRows[r].Split('#')[1].Trim().Replace("，", ",").Replace("：", ":").Replace("\"", "");
                }
                tb.Rows.Add(dr);
                tb.AcceptChanges();

            }

            // The result is null when the input holds no {...} object.
            return tb;
        }



        /// <summary>
        /// DataTable转Json
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static string dtToJson(DataTable dt)
        {
            ArrayList arrayList = new ArrayList();
            foreach (DataRow dataRow in dt.Rows)
            {
                Dictionary<string, object> dictionary = new Dictionary<string, object>();
                foreach (DataColumn dataColumn in dt.Columns)
                {
                    // Every value goes through ToString, so numbers become JSON strings and DBNull
                    // becomes "".
                    dictionary.Add(dataColumn.ColumnName, dataRow[dataColumn.ColumnName].ToString());

                }
                arrayList.Add(dictionary);
            }
            return JsonConvert.SerializeObject(arrayList);
        }


        /// <summary>
        /// 汉字转Unicode编码
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static string String2Unicode(string source)
        {
            var bytes = Encoding.Unicode.GetBytes(source);
            var stringBuilder = new StringBuilder();
            for (var i = 0; i < bytes.Length; i += 2)
            {
                stringBuilder.AppendFormat("\\u{0}{1}", bytes[i + 1].ToString("x").PadLeft(2, '0')
                                         , bytes[i].ToString("x").PadLeft(2, '0'));
            }
            return stringBuilder.ToString();
        }
        /// <summary>
        /// Unicode转汉字
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static string Unicode2String(string source)
        {
            return new Regex(@"\\u([0-9A-F]{4})", RegexOptions.IgnoreCase | RegexOptions.Compiled).Replace(
                source, x => string.Empty + Convert.ToChar(Convert.ToUInt16(x.Result("$1"), 16)));

        }
    }
}
