/*
 * Keeps key-value save data as one XML string in PlayerPrefs under PlayerPrefsName, with a copy in
 * memory in m_AllData. saveData copies its arguments into the static key, type and message fields
 * and calls WriteDataMsg, which rewrites the element for that key and updates memory. readData
 * answers from memory when it can; otherwise it parses the stored XML through ReadXml, which loads
 * every key into m_AllData. The XML has a Msg root with one child per key, and each child holds
 * sDataType and sMsg elements whose value sits in an attribute of the same name.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using System.Text;
using System.Xml;

namespace GameEngine.SaveData
{
    public class CSSaveData
    {
        static string XmlContent = string.Empty;
        /// <summary>
        /// PlayerPrefs名称
        /// </summary>
        static string PlayerPrefsName = "XmlContent";

        /// <summary>
        /// 文件位置
        /// </summary>
        static string _FileLocation = Application.persistentDataPath;

        /// <summary>
        /// 当前保存的数据分类文件名
        /// </summary>
        static string ms_sSaveFileName;

        #region 数据分类
        /// <summary>
        /// 逻辑数据
        /// </summary>
        static string ms_sLogicalDataFileName = "SOLROVAN_Music_1002.xml";

        /// <summary>
        /// 其他数据
        /// </summary>
        static string ms_sOtherDataFileName = "SOLROVAN_Music_1002.xml";


        #endregion

        #region 数据集合

        /// <summary>
        /// 保存存储数据的key与value
        /// </summary>
        static Dictionary<string, Dictionary<string, string>> m_AllData = new Dictionary<string, Dictionary<string, string>>();
        #endregion



        #region 数据

        /// <summary>
        /// 保存时的key
        /// </summary>
        static string m_sKey = string.Empty;

        /// <summary>
        /// 保存时的数据类型
        /// </summary>
        static string m_sDataType = string.Empty;

        /// <summary>
        /// 保存时的数据
        /// </summary>
        static string m_sMsg = string.Empty;

        #endregion

        public CSSaveData()
        {
        }

        /// <summary>
        /// 存储数据(字符串) 
        /// </summary>
        static public void saveData(string sKey, string sMsg, string sDataType = "逻辑数据")
        {
            // WriteDataMsg reads these static fields, so they must be set immediately before each
            // call. A null sMsg throws at ToString before anything is written.
            m_sKey = sKey;
            m_sDataType = "string";
            m_sMsg = sMsg.ToString();
            WriteDataMsg(sDataType);
        }

        /// <summary>
        /// 存储数据(int值) 
        /// </summary>
        static public void saveData(string sKey, int uMsg, string sDataType = "逻辑数据")
        {
            m_sKey = sKey;
            m_sDataType = "int";
            // The int is stored as its decimal text with the type "int", and readData returns that
            // text.
            m_sMsg = uMsg.ToString();
            WriteDataMsg(sDataType);
        }


        /// <summary>
        /// 读取数据
        /// </summary>
        static public string readData(string skey)
        {
            string dataMsg = string.Empty;
            try
            {
                //用来判断是否有该键值数据
                Dictionary<string, string> res = new Dictionary<string, string>();
                //从内存中查找数据
                if (m_AllData.ContainsKey(skey))
                {
                    // A key held in memory is answered without touching PlayerPrefs, and a key
                    // held as an empty map returns the empty string.
                    if (m_AllData[skey] != null && m_AllData[skey].ContainsKey("sMsg"))
                    {
                        dataMsg = m_AllData[skey]["sMsg"];
                    }
                }
                else
                {
                    // When stored XML exists, ReadXml loads every key into memory and leaves an
                    // empty entry for a key it did not find. A missing key is therefore looked up
                    // in PlayerPrefs only on its first readData.
                    res = ReadXml(skey, ms_sOtherDataFileName);
                    if (res.Count <= 0)
                    {
                        res = ReadXml(skey, ms_sLogicalDataFileName);
                    }

                    if (res != null && res.ContainsKey("sMsg"))
                    {
                        dataMsg = res["sMsg"];
                    }
                }
            }
            catch (System.Exception ex)
            {
                Debug.LogError(ex.StackTrace);
                Debug.LogError("ReadData Error");
                // Errors, such as malformed stored XML, are logged and then rethrown, so callers
                // still see them.
                throw;
            }

            return dataMsg;
        }

        /// <summary>
        /// 读取数据
        /// </summary>
        static private Dictionary<string, string> ReadXml(string skey, string sFileName)
        {
            Dictionary<string, string> res;
            XmlDocument xmldoc = new XmlDocument();
            // With a null resolver, the parser does not fetch external DTDs or entities.
            xmldoc.XmlResolver = null;

            if (PlayerPrefs.HasKey(PlayerPrefsName))
            {
                xmldoc.LoadXml(PlayerPrefs.GetString(PlayerPrefsName));
            }
            else
            {
                // With nothing stored, this returns a fresh empty map and caches nothing for skey.
                return new Dictionary<string, string>();
            }

            //读取
            XmlNode xmlWrite = xmldoc.SelectSingleNode("Msg");

            XmlNodeList retXNList;
            retXNList = xmlWrite.ChildNodes;
            foreach (XmlElement x in retXNList)
            {
                res = new Dictionary<string, string>();
                foreach (XmlElement z in x)
                {
                    // Each value is read from the attribute named like its element, so an sMsg
                    // element with attribute sMsg="5" gives sMsg mapped to 5. Every stored key
                    // replaces its previous entry in memory.
                    res[z.Name] = z.GetAttribute(z.Name);
                }
                m_AllData[x.Name] = res;
            }

            if (!m_AllData.ContainsKey(skey))
            {
                m_AllData[skey] = new Dictionary<string, string>();
            }
            return m_AllData[skey];
        }
        /// <summary>
        /// 写入存储数据
        /// </summary>
        /// <param name="sDataType">数据类型</param>
        static private void WriteDataMsg(string sDataType)
        {
            if (sDataType == "逻辑数据")
            {
                ms_sSaveFileName = ms_sLogicalDataFileName;
            }
            else
            {
                ms_sSaveFileName = ms_sOtherDataFileName;

            }
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.XmlResolver = null;
            try
            {
                // The key becomes an element name, so it must be a valid XML name. Otherwise
                // CreateElement throws, and the error is logged and rethrown.
                XmlNode xmlWrite;
                /// PlayerPrefs是否有值
                if (!PlayerPrefs.HasKey(PlayerPrefsName))
                {
                    // The new root is created but not yet attached; the AppendChild to xmldoc
                    // below attaches it.
                    xmlWrite = xmldoc.CreateElement("Msg");
                }
                else
                {
                    /// Load Xml
                    xmldoc.LoadXml(PlayerPrefs.GetString(PlayerPrefsName));
                    xmlWrite = xmldoc.SelectSingleNode("Msg");
                    XmlNodeList retXNList = xmlWrite.ChildNodes;

                    /// 节点是否存在
                    foreach (XmlElement x in retXNList)
                    {
                        if (x.Name == m_sKey)
                        {
                            // The first element stored for this key is removed, so the rewritten
                            // one replaces it instead of sitting beside it.
                            x.ParentNode.RemoveChild(x);
                            break;
                        }
                    }
                }


                ////创建KEY
                XmlElement xelKey = xmldoc.CreateElement(m_sKey);
                // 存储创建多个节点 多个节点
                XmlElement[] xelKeyMsg = new XmlElement[3];
                xelKeyMsg[0] = xmldoc.CreateElement("sDataType");
                xelKeyMsg[0].SetAttribute("sDataType", m_sDataType);
                xelKeyMsg[1] = xmldoc.CreateElement("sMsg");
                xelKeyMsg[1].SetAttribute("sMsg", m_sMsg);

                // Memory is updated along with the XML, so a readData right after this sees the
                // new value without parsing again.
                for (int i = 0; i < 2; i++)
                {
                    xelKey.AppendChild(xelKeyMsg[i]);
                    /////更新内存数据
                    if (m_AllData.ContainsKey(m_sKey))
                    {
                        m_AllData[m_sKey]["sDataType"] = m_sDataType;
                        m_AllData[m_sKey]["sMsg"] = m_sMsg;
                    }
                    else
                    {
                        Dictionary<string, string> tempdata = new Dictionary<string, string>();
                        tempdata["sDataType"] = m_sDataType;
                        tempdata["sMsg"] = m_sMsg;
                        m_AllData[m_sKey] = tempdata;
                    }
                }
                ////添加KEY
                xmlWrite.AppendChild(xelKey);
                // When the XML was loaded, the root is already the document element, and
                // AppendChild moves it back to the same place, so the document keeps one root.
                xmldoc.AppendChild(xmlWrite);
                // The whole document is written back as one string, so every save rewrites all
                // keys.
                PlayerPrefs.SetString(PlayerPrefsName, xmldoc.InnerXml);
                xmldoc.RemoveAll();
                xmldoc = null;

            }
            catch (System.Exception ex)
            {
                Debug.LogError(ex.StackTrace);
                Debug.LogError("Write Error");
                throw;
            }

        }
    }
}
