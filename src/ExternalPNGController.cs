/*
 * Shows one image at a time from a StreamingAssets folder on a renderer. Awake lists the folder's
 * PNG files, or its JPG files when there is no PNG, with forward slashes. NextPage and
 * PreviousPage wrap the index and set m_update. Update then calls DisplayImage once, so the image
 * loads in a later frame, not inside the call. Start sets the flag so the first image appears.
 */
using UnityEngine;
using System.IO;

public class ExternalPNGController : MonoBehaviour
{
    protected bool m_update = false;
    protected string[] m_filePaths;
    protected int m_currentFileIdx = 0;
    protected Texture2D m_texture;

    [SerializeField]
    protected Renderer m_renderer;
    [SerializeField]
    protected string m_folderName;

	public int NumOfImages { get { return m_filePaths.Length; } }

    protected void Awake() 
	{
        ParseAllFiles();
	}

    protected void ParseAllFiles()
    {
        string directory = Paths.StreamingAssetsPath + Path.DirectorySeparatorChar + m_folderName;
        m_filePaths = Directory.GetFiles(directory, "*.png");
        if (m_filePaths.Length == 0)
        {
            m_filePaths = Directory.GetFiles(directory, "*.jpg");
        }

        for (int i = 0; i < NumOfImages; i++)
        {
            // Paths are stored with forward slashes only.
            m_filePaths[i] = m_filePaths[i].Replace("\\", "/");
            Debug.Log(m_filePaths[i]);
        }
    }

    private void Start() 
	{
        m_update = true;
	}
	
	private void Update() 
	{
        if (m_update)
        {
            DisplayImage();
        } 
	}

    protected void DisplayImage()
    {
        // The flag is cleared first, so a bad index or missing file is tried once, not every
        // frame.
        m_update = false;

        // With no files, NumOfImages - 1 is -1, so index 0 fails here and logs.
        if (m_currentFileIdx > NumOfImages - 1)
        {
            Debug.LogError("ExternalPNGController:DisplayImage() - Index out of range");
            return;
        }
        
        // A file that is gone leaves the previous texture on screen.
        if (File.Exists(m_filePaths[m_currentFileIdx]))
        {  
            Debug.Log("Found File!");
            Texture2D tex;
            // The 2x2 size only starts the texture off, since LoadImage resizes it to the decoded
            // image. Each call makes a new texture and destroys the one it made before.
            tex = new Texture2D(2, 2, TextureFormat.ARGB32, false);
            tex.LoadImage(File.ReadAllBytes(m_filePaths[m_currentFileIdx])); 
            tex.wrapMode = TextureWrapMode.Clamp;
            if (m_texture != null) Destroy(m_texture);
            m_texture = tex;
            m_renderer.material.mainTexture = tex;
        }
    }

    public void NextPage()
    {
        m_currentFileIdx++;
        
        // Paging past the last image wraps to index 0, and PreviousPage wraps the other way. With
        // no images both give 0, which DisplayImage's upper-bound check catches.
        if (m_currentFileIdx > NumOfImages - 1)
        {
            m_currentFileIdx = 0;
        }

        m_update = true;
    }

    public void PreviousPage()
    {
        m_currentFileIdx--;
        if (m_currentFileIdx < 0)
        {
            // With 5 images, stepping back from index 0 gives 4.
            m_currentFileIdx = System.Math.Max(NumOfImages - 1, 0);
        }

        m_update = true;
    }

    /// <summary>
    /// Returns an empty string for an index past the end.
    /// </summary>
    protected string GetCurrentFilePath()
    {
        if (m_currentFileIdx > NumOfImages - 1)
        {
            Debug.LogError("ExternalPNGController:GetCurrentFilePath() - Index out of range");
            return string.Empty;
        }

        return m_filePaths[m_currentFileIdx];
    }
}
