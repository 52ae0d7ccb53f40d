/*
 * Shows the chapter title, page title and page number on the book's header text.
 * StrategyGuide.UpdatePage sets them, and each setter skips a text field that is not assigned.
 */
using UnityEngine;

public class StrategyGuideBase : MonoBehaviour 
{
	// Strategy Guide things
	public PixelCorrectSpriteText m_chapterTitle;
	public PixelCorrectSpriteText m_pageTitle;
	public PixelCorrectSpriteText m_pageNumber;
	
	public void SetChapterTitle(string title)
	{
		if (m_chapterTitle != null)
		{
			m_chapterTitle.Text = title;
		}
	}
	
	public void SetPageTitle(string title)
	{
		if (m_pageTitle != null)
		{
			m_pageTitle.Text = title;
		}
	}
	
	/// <summary>
	/// Converts a zero-based page to one-based display text: 0 shows "1", and any negative number
	/// clears the text.
	/// </summary>
	public void SetPageNumber(int number)
	{
		if (m_pageNumber != null)
		{
            if (number < 0)
            {
                m_pageNumber.Text = string.Empty;
            }
            else
            {
                m_pageNumber.Text = (number + 1).ToString();
            }
		}
	}
}
