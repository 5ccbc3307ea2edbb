/*
 * Loads tab-separated config tables into lists of rows, each row a dictionary from column key to
 * cell text, and caches each table by its url. LoadTxtData first looks for a .txt file on disk
 * through GetFilePath and reads it line by line with ReadText. If there is no such file, it loads
 * a TextAsset from Resources under Cfg/Tgt and parses the whole text with GetResStringDiy.
 * SetCfgRes and GetRes keep a separate name-to-text map in which the first value stored for a name
 * is kept.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System.Text;
namespace GameEngine.Loader
{
    public class CSCfgLoad
    {
        /// <summary>
        /// Cache keyed by url; later calls return the same list instance, so a change one caller
        /// makes to it is seen by every caller.
        /// </summary>
        private static Dictionary<string, List<Dictionary<string, string>>> m_dictTextData = new Dictionary<string, List<Dictionary<string, string>>>();
        public static List<Dictionary<string, string>> LoadTxtData(string url)
        {
            Dictionary<string, string> retRowList = new Dictionary<string, string>();


            if (m_dictTextData.ContainsKey(url))
            {
                return m_dictTextData[url];
            }

            //是否有热更资源
            string sFilePath = GetFilePath(url);
            string fileName = sFilePath + ".txt";
            if (File.Exists(fileName))
            {
                List<Dictionary<string, string>> rows = new List<Dictionary<string, string>>();
                using StreamReader streamReader = new StreamReader(fileName, Encoding.Default);
                // The first line is read with an empty header map, so its cells are keyed "0", "1"
                // and so on. That dictionary then maps column indices to column names for every
                // later line, and it is also stored as the first row.
                retRowList = ReadText(streamReader, retRowList);
                rows.Add(retRowList);
                while (!streamReader.EndOfStream)
                {
                    // Later lines are keyed by header name; a line whose first cell is empty or a
                    // single space yields an empty dictionary and is dropped.
                    Dictionary<string, string> rowData = ReadText(streamReader, retRowList);
                    if (rowData.Count != 0)
                    {
                        rows.Add(rowData);
                    }
                }
               
                m_dictTextData[url] = rows;
                return rows;
            }
            else
            {
                TextAsset versionsTxtData = (TextAsset)Resources.Load("etc/VersionsType", typeof(TextAsset));
                TextAsset data = (TextAsset)Resources.Load("Cfg/Tgt/" + url, typeof(TextAsset));

                List<Dictionary<string, string>> rows = GetResStringDiy(data.text);
                m_dictTextData[url] = rows;
                return rows;
            }
        }
        static Dictionary<string, string> m_cfg = new Dictionary<string, string>();
        public static void SetCfgRes(string name, string txt)
        {
            if (m_cfg.ContainsKey(name))
            {
                return;
            }
            m_cfg[name] = txt;
        }

        public static string GetRes(string name)
        {
            if (m_cfg.ContainsKey(name))
            {
                return m_cfg[name];
            }

            return null;
        }

        /// <summary>
        /// 读取表格
        /// 小于等于0的第一个为空格 或""
        /// </summary>
        private static Dictionary<string, string> ReadText(StreamReader streamReader, Dictionary<string, string> retRowfirstList)
        {
            Dictionary<string, string> rowData = new Dictionary<string, string>();
            string line = streamReader.ReadLine();
            string[] rowStrs = line.Split('\t');
            for (int colCount = 0; colCount < rowStrs.Length; colCount++)
            {
                //第一行有空格
                if (rowStrs[0] == " " || rowStrs[0] == string.Empty)
                {
                    break;
                }
                if (retRowfirstList.Count != 0)
                {
                    // A line with more tab fields than the header has no key for the extra index,
                    // and this lookup throws.
                    rowData[retRowfirstList[colCount.ToString()]] = rowStrs[colCount];
                }
                else
                {
                    rowData[colCount.ToString()] = rowStrs[colCount];
                }
            }

            return rowData;
        }

        /// <summary>
        /// 解析字符串
        /// </summary>
        public static List<Dictionary<string, string>> GetResStringDiy(string sText)
        {
            List<Dictionary<string, string>> rows = new List<Dictionary<string, string>>();
            // Rows are split only on CRLF, and empty lines are removed before parsing.
            string[] instanceRows = sText.Split(new string[] { "\r\n" }, System.StringSplitOptions.RemoveEmptyEntries);
            for (int rowCount = 0; rowCount < instanceRows.Length; rowCount++)
            {
                Dictionary<string, string> rowData = new Dictionary<string, string>();
                for (int columnCount = 0; columnCount < instanceRows[rowCount].Split('\t').Length; columnCount++)
                {
                    //第一行有空格
                    if (instanceRows[rowCount].Split('\t')[0] == string.Empty || instanceRows[rowCount].Split('\t')[0] == " ")
                    {
                        break;
                    }
                    rowData[instanceRows[0].Split('\t')[columnCount]] = instanceRows[rowCount].Split('\t')[columnCount];
                }
                if (rowData.Count != 0)
                {
                    rows.Add(rowData);
                }
            }
            return rows;
        }

        /// <summary>
        /// 取得配置文件位置
        /// </summary>
        private static string GetFilePath(string filename)
        {
            //我的业务文件
            string ret = m_ResPath + filename;
            // The relative path is checked first. If no .txt is found there, the path under
            // Application.dataPath is returned whether or not it exists, and LoadTxtData checks it
            // afterwards.
            if (File.Exists(ret + ".txt"))
            {
                return ret;
            }

            //引擎文件
            return Application.dataPath + "/Resources/Cfg/Tgt/" + filename;
        }

        private static string m_ResPath = "/Resources/Cfg/Tgt/";
    }

}
