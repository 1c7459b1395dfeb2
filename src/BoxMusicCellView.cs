/*
 * Cell view for the album carousel that displays one album's cover image and title.
 */
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;

public class BoxMusicCellView : EnhancedScrollerCellView
{
    public Image album;
    public Text albumTitle;

    public void SetData(Sprite albumImage,string albumName)
    {
        album.sprite = albumImage;
        albumTitle.text = albumName;
    }
	
}
