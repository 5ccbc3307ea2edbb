/*
 * Stores string or integer values under string keys in an XML file in the persistent data folder,
 * with a static dictionary as a cache. saveData places key, type name and text in static fields,
 * then WriteDataMsg rewrites the file and replaces any element with the same key. readData answers
 * from the cache and otherwise loads the file, which caches every key it holds. Each key is an
 * element under a Msg root, holding sDataType and sMsg elements whose value sits in an attribute
 * of the same name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class test : MonoBehaviour
{
    /// <summary>
    /// 保存数据
    /// </summary>
    /// <param name="sKey">Skey.</param>
    /// <param name="sMsg">Smsg.</param>
    /// <param name="sDataType">S data type.</param>
    static public void saveData(string sKey, string sMsg, string sDataType = "逻辑数据")
    {
        // Both overloads fill the static fields that WriteDataMsg reads, so they must be set
        // before the call.
        m_sKey = sKey;
        m_sDataType = "string";
        m_sMsg = sMsg.ToString();
        WriteDataMsg(sDataType);
    }
    /// <summary>
    /// 保存数据
    /// </summary>
    /// <param name="sKey">Skey.</param>
    /// <param name="uMsg">Smsg.</param>
    /// <param name="sDataType">S data type.</param>
    static public void saveData(string sKey, int uMsg, string sDataType = "逻辑数据")
    {
        m_sKey = sKey;
        m_sDataType = "int";
        // An int is stored as its decimal text with type name int; readData returns it as that
        // text.
        m_sMsg = uMsg.ToString();
        WriteDataMsg(sDataType);
    }
    /// <summary>
    /// 按照csKey读取数据
    /// </summary>
    /// <returns>The data.</returns>
    /// <param name="skey">S key.</param>
    static public string readData(string skey)
    {
        // Returns an empty string when the key is found nowhere or has no sMsg entry.
        string sRet = string.Empty;

        Dictionary<string, string> dicOnekey = new Dictionary<string, string>();
        // A key that was looked up but absent is cached as an empty entry and keeps returning
        // empty until saveData writes it.
        if (m_AllData.ContainsKey(skey))
        {
            if (m_AllData[skey] != null)
            {
                if (m_AllData[skey].ContainsKey("sMsg"))
                {
                    sRet = m_AllData[skey]["sMsg"];
                }
            }

        }
        else
        {
            dicOnekey = ReadXml(skey, ms_sOtherDataFileName);
            if (dicOnekey.Count <= 0)
            {
                dicOnekey = ReadXml(skey, ms_sLogicalDataFileName);
            }
            if (dicOnekey != null)
            {
                if (dicOnekey.ContainsKey("sMsg"))
                {
                    sRet = dicOnekey["sMsg"];
                }
            }
        }

        return sRet;
    }
    private static Dictionary<string, string> ReadXml(string skey, string sFileName)
    {
        // A missing file yields a new empty dictionary that is not cached.
        if (!File.Exists(_FileLocation + "/" + sFileName))
        {
            return new Dictionary<string, string>();
        }
        XmlDocument docMain = new XmlDocument();
        docMain.XmlResolver = null;
        // The whole file is loaded, and every key in it overwrites its cached entry, not just
        // skey.
        docMain.Load(_FileLocation + "/" + sFileName);//从文件中读取xml
        XmlNode nodeMsg = docMain.SelectSingleNode("Msg");
        XmlNodeList nodeList = nodeMsg.ChildNodes;
        Dictionary<string, string> subDictionary;
        foreach (XmlElement nodeChildKey in nodeList)
        {
            subDictionary = new Dictionary<string, string>();
            foreach (XmlElement nodeOne in nodeChildKey)
            {
                // The value comes from an attribute named like its element, so an sMsg element
                // with sMsg="hello" gives hello.
                subDictionary[nodeOne.Name] = nodeOne.GetAttribute(nodeOne.Name);
            }
            m_AllData[nodeChildKey.Name] = subDictionary;
        }
        // An absent key gets an empty cached dictionary, so the return value is never null.
        if (!m_AllData.ContainsKey(skey))
        {
            m_AllData[skey] = new Dictionary<string, string>();
        }
        return m_AllData[skey];
    }
    /// <summary>
    /// 写入数据
    /// </summary>
    /// <param name="sDataType">S data type.</param>
    private static void WriteDataMsg(string sDataType)
    {
        // Only the exact default label selects the logical-data file name.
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
        XmlNode nodeMsg;
        if (!File.Exists(_FileLocation + "/" + ms_sSaveFileName))
        {
            nodeMsg = xmldoc.CreateElement("Msg");
        }
        else
        {
            // In an existing file, the first element named after the key is removed so the new one
            // replaces it.
            xmldoc.Load(_FileLocation + "/" + ms_sSaveFileName);
            nodeMsg = xmldoc.SelectSingleNode("Msg");
            XmlNodeList nodeList = nodeMsg.ChildNodes;
            foreach (XmlElement it in nodeList)
            {
                if (it.Name == m_sKey)
                {
                    it.ParentNode.RemoveChild(it);
                    break;
                }
            }
        }

        // The key becomes an element name, so it must be a valid XML name or CreateElement throws.
        XmlElement nodeChildKey = xmldoc.CreateElement(m_sKey);

        XmlElement[] xeOneElement = new XmlElement[3];
        xeOneElement[0] = xmldoc.CreateElement("sDataType");
        xeOneElement[0].SetAttribute("sDataType", m_sDataType);
        xeOneElement[1] = xmldoc.CreateElement("sMsg");
        xeOneElement[1].SetAttribute("sMsg", m_sMsg);

        for (int uTemp = 0; uTemp < 2; ++uTemp)
        {
            nodeChildKey.AppendChild(xeOneElement[uTemp]);
            // The cache gets the new type and text, so readData returns them without rereading the
            // file.
            if (m_AllData.ContainsKey(m_sKey))
            {
                m_AllData[m_sKey]["sDataType"] = m_sDataType;
                m_AllData[m_sKey]["sMsg"] = m_sMsg;
            }
            else
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic["sDataType"] = m_sDataType;
                dic["sMsg"] = m_sMsg;
                m_AllData[m_sKey] = dic;
            }
        }
        nodeMsg.AppendChild(nodeChildKey);

        xmldoc.AppendChild(nodeMsg);
        xmldoc.Save(_FileLocation + "/" + ms_sSaveFileName);
    }
    /// <summary>
    /// Every read and write joins this folder and a file name with a slash.
    /// </summary>
    static private string _FileLocation = Application.persistentDataPath;
    private static string ms_sLogicalDataFileName = "SOLROVAN_Music_1002.xml";//逻辑数据文件名
    private static string ms_sOtherDataFileName = "SOLROVAN_Music_1002.xml";//配置数据文件名
    private static string ms_sSaveFileName;//数据保存文件名
    /// <summary>
    /// Maps each key to its field dictionary of sDataType and sMsg text.
    /// </summary>
    private static Dictionary<string, Dictionary<string, string>> m_AllData = new Dictionary<string, Dictionary<string, string>>();//存储所有数据
    /// <summary>
    /// The pending key, type name and text for the next WriteDataMsg call.
    /// </summary>
    private static string m_sKey = string.Empty;
    private static string m_sDataType = string.Empty;
    private static string m_sMsg = string.Empty;

}
