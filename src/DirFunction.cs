/*
 * Filesystem helpers that read a project name from the command line and recursively delete or copy
 * directory contents. Both directory methods log and return when the source directory does not
 * exist.
 */
using System;
using System.IO;

using UnityEngine;

public class DirFunction
{
	public static string projectName
	{
		get{
			// The first argument that starts with "project" is split on '-' and its second piece
			// is returned, e.g. "project-demo-x" gives "demo"; with no such argument the result is
			// "test".
			string[] arg = System.Environment.GetCommandLineArgs();
			foreach(string a in arg)
			{
				if(a.StartsWith("project"))
				{
					return a.Split(new char[]{'-'})[1];
				}
			}				
			return "test";
		}
	}

    /// <summary>  
    /// 删除目录里的文件和子文件夹(不包括目录本身)  
    /// </summary>  
    /// <param name="dir"></param>  
    public static void DeleteFolder(string dir)
    {  
		if(!Directory.Exists(dir))
		{
			UnityEngine.Debug.Log("no such dir "+dir);
			return;
		}

        foreach (string d in Directory.GetFileSystemEntries(dir))  
        {  
            if (File.Exists(d))  
            {  
                FileInfo fi = new FileInfo(d);  
                // Read-only files are made normal first so that File.Delete can remove them.
                if (fi.Attributes.ToString().IndexOf("ReadOnly") != -1)  
                    fi.Attributes = FileAttributes.Normal;  
                File.Delete(d); //直接删除其中的文件                    
            }  
            else  
            {  
                DirectoryInfo d1 = new DirectoryInfo(d);  
                // A subdirectory with entries is emptied by recursion first, because
                // Directory.Delete without the recursive flag removes only empty directories.
                if (d1.GetFileSystemInfos().Length != 0)  
                {  
                    DeleteFolder(d1.FullName);////递归删除子文件夹  
                }  
                Directory.Delete(d);  
            }  
        }    
    }


    /// <summary>  
    /// 复制目录  
    /// </summary>  
    /// <param name="sourcePath">原始路径</param>  
    /// <param name="destinationPath">目标文件夹</param>  
    public static void CopyDirectory(string sourcePath, string destinationPath)
    {
		if(!Directory.Exists(sourcePath))
		{
			UnityEngine.Debug.Log("no such dir "+sourcePath);
			return;
		}
		
		DirectoryInfo info = new DirectoryInfo(sourcePath);
		Directory.CreateDirectory(destinationPath);  
        foreach (FileSystemInfo fsi in info.GetFileSystemInfos())
        {
            // Each entry keeps its name under the destination. Files are copied without overwrite,
            // so an existing file there makes File.Copy throw.
            String destName = Path.Combine(destinationPath, fsi.Name);

            if (fsi is FileInfo)          //如果是文件，复制文件  
                File.Copy(fsi.FullName, destName);
            else                                         //如果是文件夹，新建文件夹，递归  
            {
				Directory.CreateDirectory(destName);
                CopyDirectory(fsi.FullName, destName);
            }
        }
    }
}
