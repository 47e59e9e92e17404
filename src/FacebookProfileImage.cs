/*
 * Swaps a tk2d sprite's image for the Facebook profile picture while the stored login preference
 * is Facebook, and restores the sprite's original look otherwise. Start records the original
 * collection, sprite name and scale. Update checks the preference every frame and calls
 * ShowProfileImage or HideProfileImage. Showing builds a temporary sprite from the picture, copies
 * its sprite and a fitted scale onto this one, and hides the temporary object so that hiding can
 * later destroy it.
 */
using UnityEngine;
using MiniJSON;

public class FacebookProfileImage : MonoBehaviour {
    private GameObject m_profileImageObject;
    private tk2dSprite m_profileImageSprite;

    private tk2dSprite m_thisSprite;
    private tk2dSpriteCollectionData m_initialCollection;
    private string m_initialSpriteName;
    private Vector3 m_initialScale;

    private void Start()
    {

        m_thisSprite = GetComponent<tk2dSprite>();

        if (m_thisSprite != null) {
            m_initialCollection = m_thisSprite.Collection;
            m_initialSpriteName = m_thisSprite.CurrentSprite.name;
            m_initialScale = m_thisSprite.scale;
        }
    }

    private void Update()
    {
        if (PersistentDataManager.LoginPreference == LOGIN_TYPE.FACEBOOK_LOGIN) {
            ShowProfileImage ();
        } else {
            HideProfileImage ();
        }
    }

    /// <summary>
    /// Restores only when the current sprite name differs from the saved one, so repeated calls
    /// each frame do nothing after the first.
    /// </summary>
    void HideProfileImage ()
    {
        if (m_profileImageObject != null) {

            GameObject.Destroy(m_profileImageObject);
            m_profileImageObject = null;

            m_profileImageSprite.gameObject.SetActive(false);
            GameObject.Destroy(m_profileImageSprite);

            m_profileImageSprite = null;
        }

        if (m_thisSprite.CurrentSprite.name != m_initialSpriteName) {
            m_thisSprite.SetSprite(m_initialCollection, m_initialSpriteName);
            m_thisSprite.scale = m_initialScale;
        }
    }

    /// <summary>
    /// Builds the sprite only once per picture, because the null check on m_profileImageObject
    /// stops it being rebuilt every frame.
    /// </summary>
    void ShowProfileImage ()
    {
        if (m_profileImageObject == null && FacebookManager.ProfilePicture != null) {

            Rect uvRect = new Rect();
            uvRect.x = 0.0f;
            uvRect.y = 0.0f;
            // The rect covers the whole texture, for example 0, 0, 128, 128 for the 128 by 128
            // picture FacebookManager requests.
            uvRect.width = FacebookManager.ProfilePicture.width;
            uvRect.height = FacebookManager.ProfilePicture.height;

            m_profileImageObject = tk2dSprite.CreateFromTexture(FacebookManager.ProfilePicture, tk2dSpriteCollectionSize.ForTk2dCamera(), uvRect, new Vector2(0,0));
            m_profileImageSprite = m_profileImageObject.GetComponent<tk2dSprite>();

            // Bounds are measured before SetSprite, so they are those of the original sprite. For
            // example, an original 64 units wide over a picture 128 wide gives xScale 0.5.
            float xScale = m_thisSprite.GetBounds().size.x / m_profileImageSprite.GetBounds().size.x;
            float yScale = m_thisSprite.GetBounds().size.y / m_profileImageSprite.GetBounds().size.y;

            m_thisSprite.SetSprite(m_profileImageSprite.Collection, m_profileImageSprite.CurrentSprite.name);
            m_thisSprite.scale = new Vector3(xScale,yScale,1.0f);

            // The temporary object is only a source for the collection, so it is hidden instead of
            // displayed.
            m_profileImageObject.SetActive(false);
        }
    }

}
