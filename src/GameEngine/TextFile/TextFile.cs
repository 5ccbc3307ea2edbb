using System;
 using System.Collections;
 using System.IO;
 using UnityEngine;

namespace GameEngine.TextFile
{
	public class TextFile
	{
 		public TextFile()
		{
		}		
		
        	///-------------------------------------------------------------------------------------------------
        	/// <summary>    创建文件. 如果文件已经存在则在文件后追加行. </summary>
        	///
        	/// <param name="path">    Full pathname of the file. </param>
        	/// <param name="filename">    Filename of the file. </param>
        	/// <param name="info">    The information. </param>
        	/////-------------------------------------------------------------------------------------------------
        	public static void CreateFile(string path, string filename,string info)
        	{
            		StreamWriter sw;
            		// path and filename are joined with "/", and the directory must already exist.
            		// info is written with a line terminator and appended when the file already
            		// exists.
            		FileInfo t = new FileInfo(path + "/" + filename);
            		if (!t.Exists)
            		{
                		sw = t.CreateText();
            		}
            		else
            		{
                	sw = t.AppendText();
            		}
            		sw.WriteLine(info);
            		sw.Close();
            		sw.Dispose();
        	}
        	///-------------------------------------------------------------------------------------------------
        	/// <summary>    加载文件. 文件不存在时返回null. </summary>
        	///
        	/// <param name="path">    Full pathname of the file. </param>
        	/// <param name="filename">    Filename of the file. </param>
        	///-------------------------------------------------------------------------------------------------
        	public static ArrayList LoadFile(string path,string filename)
        	{
        		// Returns null when the file is missing or cannot be opened, after logging the
        		// error. Otherwise it returns one entry per line without terminators, or an empty
        		// list for an empty file.
        		if (!File.Exists(path + "/" + filename))
        			return null;
        		StreamReader sr = null;
        		try{
        			sr = File.OpenText(path + "/" + filename);}
        		catch (Exception e){
        			Debug.LogError(e.Message);
 				return null;
 			}

        		String line;
        		ArrayList backList = new ArrayList();
        		while ((line = sr.ReadLine()) != null)
        		{
            				backList.Add(line);
        		}

        		sr.Close();
        		sr.Dispose();

        		return backList;
 		}
		
		///-------------------------------------------------------------------------------------------------
        	/// <summary>    删除文件. </summary>
        	///
        	/// <param name="path">    Full pathname of the file. </param>
        	/// <param name="filename">    Filename of the file. </param>
        	///-------------------------------------------------------------------------------------------------
        	public static void DeleteFile(string path, string filename)
        	{
            		// File.Delete does nothing for a missing file but throws if the directory is
            		// missing.
            		File.Delete(path + "/" + filename);
        	}
}
}
