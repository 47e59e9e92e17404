/*
 * Ties one profile container object to its friend data, its picture display and its motion
 * controller. Assigning FriendData shows or hides the whole object and clears the image flag.
 * Update then waits for the picture to load, builds a sprite from it, copies that sprite onto the
 * ProfileImage child scaled to the child's bounds, and reveals the frame. Start finds the child
 * sprite, reads an index from the object name and registers with BigSpinDataModel when an Animator
 * exists. OnDestroy unregisters and destroys the last sprite collection it kept.
 */
using System;
using UnityEngine;

public class FacebookProfileAnimationContainerMediator : MonoBehaviour
{
    [SerializeField]
    private IFacebookFriendMotionController m_motionController;
    public IFacebookFriendMotionController MotionController
    {
        get
        {
            return m_motionController;
        }
    }

    public GameObject ObjectToMoveForAnimation
    {
        get
        {
            return this.gameObject;
        }
    }

    private FacebookFriend m_friendData;
    public FacebookFriend FriendData
    {
        get
        {
            return m_friendData;
        }

        set
        {
            m_friendData = value;
            // Clearing the flag makes the next Update rebuild the sprite from the new friend's
            // picture.
            m_bImageSet = false;
            if (m_friendData == null)
            {
                this.SetActive(false);
            }
            else
            {
                this.SetActive(true);
            }
        }
    }

    private bool m_bImageSet;
    private GameObject FacebookFrame;
    /// <summary>
    /// Records the value last passed to SetActive, which is not necessarily activeInHierarchy.
    /// </summary>
    private bool m_bActive;
    public bool IsActive
    {
        get
        {
            return m_bActive;
        }
    }
    private tk2dSprite ProfileImage;
    /// <summary>
    /// Keeps the collection made for the current picture so that the next rebuild or OnDestroy can
    /// destroy it.
    /// </summary>
    private tk2dSpriteCollectionData ProfileImageSpriteCollectionObject;

    public void SetActive(bool active)
    {
        m_bActive = active;
        // Deactivating the GameObject also stops this component's Update until something
        // reactivates the object.
        this.gameObject.SetActive(active);
    }

    // Animation
    private Animator m_Animator;
    public Animator Anim
    {
        get
        {
            return m_Animator;
        }
    }
    /// <summary>
    /// Set from the object name in Start. It stays 0 when parsing fails, because TryParse writes 0
    /// on failure.
    /// </summary>
    private int m_iIndex;
    public int Index
    {
        get
        {
            return m_iIndex;
        }
    }
    
    private bool m_bComplete;
    
    [SerializeField]
    private double m_dTimeToStartNextAnim = 0.1;
    public double TimeToStartNextAnim
    {
        get
        {
            return m_dTimeToStartNextAnim;
        }
    }

    // Use this for initialization
    void Start()
    {
        // Set up the image
        var FacebookFrameTransform = transform.FindChild("facebookFrame");
        // FindChild searches only the direct children of this transform.
        if (FacebookFrameTransform != null)
        {
            FacebookFrame = FacebookFrameTransform.gameObject;
        }
        else
        {
            FacebookFrame = null;
        }

        if (FacebookFrame != null)
        {
            var ProfileImageFullTransform = FacebookFrame.transform.FindChild("ProfileImage");
            GameObject ProfileImageFull = ProfileImageFullTransform != null ? ProfileImageFullTransform.gameObject : null;
            if (ProfileImageFull != null)
            {
                GameObject ProfileImageClipped = ProfileImageFull.gameObject;
                if (ProfileImageClipped != null)
                {
                    ProfileImage = ProfileImageClipped.GetComponent<tk2dSprite>();
                }
            }

            // With no friend assigned at Start the frame is hidden, and Update shows it again once
            // a picture has been applied.
            if (FriendData == null)
            {
                Debug.LogFormat("FacebookProfileAnimationContainerMediator.Start()\nFacebookFrame.activeInHierarchy: {0}\n", FacebookFrame.activeInHierarchy);
                FacebookFrame.SetActive(false);
                Debug.LogFormat("FacebookProfileAnimationContainerMediator.Start()\nFacebookFrame.activeInHierarchy: {0}\n", FacebookFrame.activeInHierarchy);
            }
        }

        // Get Animation
        m_Animator = GetComponent<Animator>();
        // Removes as many leading characters as the prefix has, whatever they are;
        // "ProfileAnimationContainer_3" leaves "3", which gives Index 3.
        string numString = name.Remove(0, "ProfileAnimationContainer_".Length);
        // Only containers that have both an Animator and a numeric suffix register with the data
        // model.
        if (m_Animator != null && Int32.TryParse(numString, out m_iIndex) == true)
        {
            BigSpinDataModel.AddFriendPicMediator(this);
        }
        
        // Movement
        if (m_motionController == null)
        {
            // A serialized controller wins; otherwise the first component on this object that
            // implements the interface is used.
            m_motionController = GetComponent<IFacebookFriendMotionController>();
        }
    }

    void Update()
    {
        if (FriendData == null)
        {
            this.SetActive(false);
        }
        else if (m_bImageSet == false && FriendData.IsPictureLoaded == true && ProfileImage != null)
        {
            // The rect spans the whole texture in pixels, and the anchor is its centre; a 128×128
            // picture gives rect 0,0,128,128 and anchor 64,64.
            Rect rect = new Rect();
            rect.x = 0;
            rect.y = 0;
            rect.width = FriendData.Picture.width;
            rect.height = FriendData.Picture.height;

            GameObject newImage = tk2dSprite.CreateFromTexture(FriendData.Picture, tk2dSpriteCollectionSize.ForTk2dCamera(), rect, new Vector2(FriendData.Picture.width / 2.0f, FriendData.Picture.height / 2.0f));
            tk2dSprite newImageSprite = newImage.GetComponent<tk2dSprite>();
            // These ratios stretch the new sprite to the placeholder's size; a placeholder 2 units
            // wide and a new sprite 4 units wide give an x scale of 0.5.
            var profileImgX = ProfileImage.GetBounds().size.x / newImageSprite.GetBounds().size.x;
            var profileImgY = ProfileImage.GetBounds().size.y / newImageSprite.GetBounds().size.y;

            // The placeholder switches to the new collection's sprite; the temporary object is
            // then hidden and destroyed, while its collection is kept.
            ProfileImage.SetSprite(newImageSprite.Collection, newImageSprite.CurrentSprite.name);
            ProfileImage.scale = new Vector3(profileImgX, profileImgY, 1f);
            m_bImageSet = true;
            // The frame that Start hid while no friend was assigned shows the picture.
            FacebookFrame.SetActive(true);

            newImage.SetActive(false);

            // Clean up
            if (ProfileImageSpriteCollectionObject != null)
            {
                // The previous picture's collection is destroyed before the new one is stored, so
                // each container keeps only one.
                GameObject.Destroy(ProfileImageSpriteCollectionObject);
            }
            ProfileImageSpriteCollectionObject = newImageSprite.Collection;
            GameObject.Destroy(newImage);
        }
    }

    /*
    *****************************
    *******Animation Functions***
    *****************************
    */
    public bool IsComplete()
    {
        return m_bComplete;
    }

    public void OnDestroy()
    {
        // Unregistering stops the data model from referring to a destroyed container.
        BigSpinDataModel.RemoveFriendMediator(this);
        if (ProfileImageSpriteCollectionObject != null)
        {
            GameObject.Destroy(ProfileImageSpriteCollectionObject);
        }
    }

    public void Reset()
    {
        // Visibility follows whether a friend is assigned, and both triggers are cleared so that a
        // pending in or out trigger does not fire on the next use.
        this.SetActive(FriendData != null);
        this.Anim.ResetTrigger("AnimatorIn");
        this.Anim.ResetTrigger("AnimatorOut");
    }
}
