/*
 * Turns one friend entry, a dictionary of parsed fields, into typed values and downloads the
 * friend's picture on demand. The constructor reads first_name, id, and a nested picture.data
 * dictionary holding the silhouette flag and URL. GetTextureFromURL runs as a coroutine and fills
 * Picture, and IsPictureLoaded is true only for a non-silhouette friend whose texture is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FacebookFriend
{
	private long m_lID;
	private string m_sFirstName = string.Empty;
	private Texture2D m_tPicture = null;
	private bool m_bIsSilhouette = false;
	private bool m_bFetchInProgress = false;
	private string m_sPictureURL = string.Empty;

	public FacebookFriend(Dictionary<string, object> friendData)
	{
		if(friendData != null)
		{
			if(friendData.ContainsKey("first_name"))
			{
				m_sFirstName = friendData["first_name"] as string;
			}

			if(friendData.ContainsKey("id"))
			{
				// The id is kept only when the stored value is a boxed long; any other type leaves
				// ID at zero.
				System.Nullable<long> id = friendData["id"] as System.Nullable<long>;
				if(id.HasValue)
				{
					m_lID = id.Value;
				}
			}

			if(friendData.ContainsKey("picture"))
			{
				Dictionary<string, object> picture = friendData["picture"] as Dictionary<string, object>;
				Dictionary<string, object> pictureData = picture["data"] as Dictionary<string, object>;

				if(pictureData != null)
				{
					if(pictureData.ContainsKey("is_silhouette"))
					{
						if(pictureData["is_silhouette"] is bool)
						{
							m_bIsSilhouette = (bool)pictureData["is_silhouette"];
						}
					}

					if(pictureData.ContainsKey("url"))
					{
						PictureURL = pictureData["url"] as string;
					}
				}
			}
		}
	}

	public string FirstName
	{
		get{ return m_sFirstName; }
	}

	public long ID
	{
		get{ return m_lID; }
	}

	public Texture2D Picture
	{
		get{ return m_tPicture; }
		set{ m_tPicture = value; }
	}

	public bool IsSilhouette
	{
		get{ return m_bIsSilhouette; }
	}

	public string PictureURL
	{
		get{ return m_sPictureURL; }
		set{ m_sPictureURL = value; }
	}

	public bool IsPictureLoaded
	{
		get
		{
			if(IsSilhouette)
			{
				return false;
			}

			if(Picture == null)
			{
				return false;
			}

			return true;
		}
	}

	public IEnumerator GetTextureFromURL()
	{
		// The in-progress flag stops a second concurrent run from starting another download, and
		// once a texture is set, later calls do nothing.
		if(!m_bFetchInProgress && m_sPictureURL != null && m_tPicture == null)
		{
			m_bFetchInProgress = true;

			WWW url = new WWW(m_sPictureURL);
			Texture2D tempTexture = new Texture2D(128,128,TextureFormat.DXT1,false);

			yield return url;

			url.LoadImageIntoTexture
			(
				tempTexture
			);

			m_tPicture = tempTexture;

			m_bFetchInProgress = false;
		}
	}
}
