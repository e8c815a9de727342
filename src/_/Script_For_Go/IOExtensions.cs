/*
 * Static file helpers. The save methods create any missing parent directory and then write bytes,
 * JSON or text, replacing existing content. The load methods return null or default when the file
 * is missing or unreadable. There is also recursive delete and copy of directory trees, a JSON
 * round-trip clone, and slash path joining. Json.NET handles all JSON here.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public static class IOExtensions
{
    public static void SaveImageData(string path, byte[] bytes)
    {
        var saveFileInfo = new FileInfo(path);
        if (!saveFileInfo.Directory.Exists)
        {
            Directory.CreateDirectory(saveFileInfo.Directory.FullName);
        }

        File.WriteAllBytes(path, bytes);
    }

    public static void SaveJsonData<T>(string path, T saveData)
    {
        var saveFileInfo = new FileInfo(path);
        // Directory.CreateDirectory does nothing for an existing folder, so checking the file
        // alone is enough to skip it.
        if (!saveFileInfo.Exists)
        {
            Directory.CreateDirectory(saveFileInfo.Directory.FullName);
        }
                 
            // FileMode.Create truncates an existing file, so earlier content is always replaced.
            var fileStream = File.Open(path, FileMode.Create);
            if(fileStream != null)
            {
                StreamWriter streamw = new StreamWriter(fileStream);
                string jsonStr = JsonConvert.SerializeObject(saveData);
                streamw.Write(jsonStr);
                // Closing the writer flushes the JSON text into the file.
                streamw.Close();
                fileStream.Close();
            }
    }

    /// -- 이 Method 호출이 약간 오래 걸릴수 있으니 호출부애서 별도의 thread로 실행한후 값을 읽어야 함
        public static string LoadStringData(string path)
        {
            // Returns null when the file is absent or reading fails, with no exception passed on.
            string result = null;
            if(File.Exists(path))
            {
                try
                {
                    using (StreamReader jsonStreamReader = new StreamReader(path))
                    {
                        result = jsonStreamReader.ReadToEnd();
                    }
                }
                catch
                {
                }
            }

            return result;   
        }


    /// -- 이 Method 호출이 약간 오래 걸릴수 있으니 호출부애서 별도의 thread로 실행한후 값을 읽어야 함
    public static T LoadJsonData<T>(this string path)
    {
        // A missing file, a read error and invalid JSON all return default(T), so callers cannot
        // tell them apart.
        T loadData = default(T);
        if (File.Exists(path))
        {
            try
            {
                using (StreamReader jsonStreamReader = new StreamReader(path))
                {
                    string jsonStr = jsonStreamReader.ReadToEnd();
                    loadData = JsonConvert.DeserializeObject<T>(jsonStr);
                }
            }
            catch
            {
            }
        }

        return loadData;   
    }

    /// StreamWriter를 통한 Save
    public static void SaveStringData(string path, string saveData)
    {
        var saveFileInfo = new FileInfo(path);
        if (!saveFileInfo.Exists)
        {
            Directory.CreateDirectory(saveFileInfo.Directory.FullName);
        }
        var fileStream = File.Open(path, FileMode.Create);
        if(fileStream != null)
        {
            StreamWriter streamw = new StreamWriter(fileStream);
            streamw.Write(saveData);
            streamw.Close();
            fileStream.Close();
        }    
    }    

    public static void DeleteFile(string path)
    {   
        if(File.Exists(path))
        {
            try
            {
                // Attributes are reset so read-only files can be deleted; any failure is ignored
                // and the file stays.
                File.SetAttributes(path, FileAttributes.Normal);
                File.Delete(path);
            }
            catch
            {
                
            }
        }
    }

    // 폴더에 있는 모든 파일을 지운다
    public static void DeleteDirectory(string path, bool included = true)
    {
        string[] filePathArray, dirPathArray;

        // If the path cannot be listed, for example because it does not exist, the method returns
        // without deleting anything.
        try 
        {
            filePathArray = Directory.GetFiles(path);
            dirPathArray = Directory.GetDirectories(path);
        }
        catch
        {
            return;
        }

        
        foreach(var filePath in filePathArray)
        {
            File.SetAttributes(filePath, FileAttributes.Normal);
            File.Delete(filePath);
        }

        foreach(var dirPath in dirPathArray)
        {
            // The recursive call uses the default included = true, so subfolders are removed
            // entirely. With included = false, the top folder is kept but emptied.
            DeleteDirectory(dirPath);
        }       

        if(included == true)
            Directory.Delete(path, false);
    }

    // object를 Json으로 받아서 Deserializing
    public static T JsonClone<T>(T source)
    {
        // Gives a deep copy by round-tripping through JSON; only members Json.NET serializes carry
        // over.
        string jsonData = JsonConvert.SerializeObject(source);
        return JsonConvert.DeserializeObject<T>(jsonData);
    }

    public static void CopyDirectory(string sourceDirName, string destDirName, bool copySubDirs)
    {    
        // Get the subdirectories for the specified directory.
        DirectoryInfo sourceDir = new DirectoryInfo(sourceDirName);
        
        if (!sourceDir.Exists)
        {
            throw new DirectoryNotFoundException(
                "Source directory does not exist or could not be found: "
                + sourceDirName);
        }
        
        DirectoryInfo[] sourceSubDirs = sourceDir.GetDirectories();

        //create directory path if it's not exist
        if (!Directory.Exists(destDirName))
        {
            Directory.CreateDirectory(destDirName);
        }
        

        // Get the files in the directory and copy them to the new location.
        FileInfo[] files = sourceDir.GetFiles();
        foreach (FileInfo file in files)
        {
            string newFilePath = System.IO.Path.Combine(destDirName, file.Name);
            // Existing files at the destination are overwritten.
            file.CopyTo(newFilePath, true);
        }

        // If copying subdirectories, copy them and their contents to new location. 
        if (copySubDirs)
        {
            foreach (DirectoryInfo subdir in sourceSubDirs)
            {
                string newDestDirName = System.IO.Path.Combine(destDirName, subdir.Name);
                CopyDirectory(subdir.FullName, newDestDirName, copySubDirs);
            }
        }
    }


    public static string Combine(string path1, string path2)
    {

        // Only path1's ending is checked: "a/" with "b" and "a" with "b" both give "a/b", but "a/"
        // with "/b" gives "a//b".
        if (path1.EndsWith("/") ||path1.EndsWith("\\"))
        {
            return path1 + path2;
        }
        else
        {
            return path1 + "/" + path2;
        }
    }
}
