/*
 * Adds a button to the image viewer that copies the current image into the product's Pictures
 * folder and passes it to SetWallpapers.Set. It also adds a notice naming that folder. OnGUI
 * resets the skin, colour and matrix, then draws the button inside m_area. It sets the notice on
 * every GUI pass and leaves it blank while m_isCEDemo is true.
 */
using UnityEngine;
using System.IO;

public class WallpapersController : ExternalPNGController
{
    [Localizable] public const string kSetAsWallpaperButtonKey = "Set As Wallpaper";
    [Localizable] public const string kWallpapersInstalled = "Your wallpapers can be found in this directory";

    public PixelCorrectSpriteText m_directoryNotice;
    public OptionBool m_isCEDemo;

    [SerializeField]
    protected GUISkin m_guiSkin;
    [SerializeField]
    protected ScriptableRect m_area;

    private string m_picturePath = string.Empty;
    /// <summary>
    /// The folder the wallpapers are copied to (the product's folder in Pictures) is looked up
    /// once and kept, with forward slashes and a trailing separator.
    /// </summary>
    private string PicturePath
    {
        get
        {
            if (m_picturePath == string.Empty)
            {
                m_picturePath = (System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyPictures) + Path.DirectorySeparatorChar + VersionInfo.ProductName + Path.DirectorySeparatorChar).Replace("\\", "/");
            }
            return m_picturePath;
        }
    }

    protected virtual void OnGUI()
    {
        OnGUI_Predisplay();

        GUILayout.BeginArea(m_area);
        GUILayout.BeginHorizontal();

        // Set Wallpaper
        if (GUILayout.Button(LocalText.Get(kSetAsWallpaperButtonKey)))
        {
            SetWallpaper();
        }

        GUILayout.EndHorizontal();
        GUILayout.EndArea();

        if (m_directoryNotice != null)
        {
            // The notice changes with m_isCEDemo, since it is rebuilt on every GUI pass.
            if (!m_isCEDemo.Value)
            {
                m_directoryNotice.Text = LocalText.Get(kWallpapersInstalled) + "\n" + PicturePath;
            }
            else
            {
                m_directoryNotice.Text = string.Empty;
            }
        }
    }

    protected virtual void OnGUI_Predisplay()
    {
        GUI.skin = m_guiSkin;
        GUI.enabled = true;
        GUI.color = Color.white;
        // The TRS here is the identity, so the matrix equals Screenx.AdjustedMatrix.
        GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one) * Screenx.AdjustedMatrix;
    }

    private void SetWallpaper()
    {
        // The same bounds check as the base class, so with no images nothing is copied or set.
        if (m_currentFileIdx > NumOfImages - 1)
        {
            Debug.LogError("WallpaperController:DisplayWallpaper() - Index out of range");
            return;
        }

		// The copy happens before the wallpaper is set and skips a file that already exists in
		// Pictures.
		WallpapersCopier.MoveWallPaper(m_filePaths[m_currentFileIdx]);
        SetWallpapers.Set(m_filePaths[m_currentFileIdx]);
        Debug.Log( "### Set Wallpaper ("+ Path.GetFileName(m_filePaths[m_currentFileIdx]) +") ###");
        Veltalia.HogAnalytics.saveWallpaper(Path.GetFileName(m_filePaths[m_currentFileIdx]));
    }
}
