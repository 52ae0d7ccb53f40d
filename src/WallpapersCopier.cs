/*
 * Static helpers that copy wallpaper images into a folder named for the product inside Pictures.
 * They create the folder when it is missing and never overwrite a file with the same name.
 * MoveWallPaper copies one given file. The parameterless CopyWallpapers copies every PNG, JPG and
 * JPEG in the StreamingAssets Wallpapers folder, and returns early when that folder is missing or
 * empty.
 */
using UnityEngine;
using System.IO;

public class WallpapersCopier : MonoBehaviour
{
    public static string m_folderName = "Wallpapers";

    private static string[] m_filePaths;

    public static void MoveWallPaper(string FileName)
    {
        CopyWallpapers( FileName );
    }

    private static void CopyWallpapers( string FileName )
    {
        string destDirectory =  (System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyPictures) + Path.DirectorySeparatorChar + VersionInfo.ProductName).Replace("\\", "/");
        if (!Directory.Exists( destDirectory ))
        {
            Directory.CreateDirectory(destDirectory);
        }

        // The copy keeps the source file's name.
        string destPath = ( destDirectory + Path.DirectorySeparatorChar + Path.GetFileName( FileName ) ).Replace("\\", "/");
        if (!File.Exists(destPath))
        {
            Debug.Log("Copying: " + FileName + " to " + destPath);
            File.Copy(FileName, destPath);
        }
    }

    private static void CopyWallpapers()
    {
        string sourceDirectory = Paths.StreamingAssetsPath + Path.DirectorySeparatorChar + m_folderName;
        if (!Directory.Exists(sourceDirectory))
        {
            return;
        }

		// Only process if there's at least one image
		m_filePaths = GetImages(sourceDirectory);
		if (m_filePaths.Length <= 0)
		{
			return;
		}

        string destDirectory = (System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyPictures) + Path.DirectorySeparatorChar + VersionInfo.ProductName).Replace("\\", "/");
        if (!Directory.Exists(destDirectory))
        {
            Directory.CreateDirectory(destDirectory);
        }

        foreach (string filePath in m_filePaths)
        {
            string destPath = (destDirectory + Path.DirectorySeparatorChar + Path.GetFileName(filePath)).Replace("\\", "/");
            if (!File.Exists(destPath))
            {
                Debug.Log("Copying: " + filePath + " to " + destPath);
                File.Copy(filePath, destPath);
            }
        }
    }

	
	/// <summary>
	/// Joins PNG, then JPG, then JPEG matches with forward slashes. Two PNGs and one JPG give three
	/// paths, PNGs first.
	/// </summary>
	private static string[] GetImages(string fullPath)
	{
		string[] filePathsPng = Directory.GetFiles(fullPath, "*.png");
		string[] filePathsjpg = Directory.GetFiles(fullPath, "*.jpg");
		string[] filePathsjpeg = Directory.GetFiles(fullPath, "*.jpeg");
		
		string[] filePaths = new string[filePathsPng.Length + filePathsjpg.Length + filePathsjpeg.Length];
		int i = 0;
		
		foreach( string s in filePathsPng )
		{
			filePaths[i] = s.Replace("\\", "/");
			i++;
		}
		
		foreach( string s in filePathsjpg )
		{
			filePaths[i] = s.Replace("\\", "/");
			i++;
		}
		
		foreach( string s in filePathsjpeg )
		{
			filePaths[i] = s.Replace("\\", "/");
			i++;
		}
		
		return filePaths;
	}
}
