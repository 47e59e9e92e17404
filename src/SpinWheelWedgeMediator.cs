/*
 * Lays out one wedge of a spin wheel: it scales a background sprite to a fixed height, places the
 * award text over it and spreads peg sprites along an arc. SetPegs must run before ChangeSprites,
 * because AlignAndScaleText walks the peg list that SetPegs builds. RotateAround then swings the
 * whole wedge about the wheel centre, and the win methods pass triggers to an optional Animator.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpinWheelWedgeMediator : MonoBehaviour
{
    [SerializeField]
    float m_wedgeHeight = 320f;

    [SerializeField]
    tk2dSprite m_backgroundSprite;

    [SerializeField]
    tk2dSprite m_peg;

    [SerializeField]
    TMPro.TextMeshPro m_wedgeText;

    [SerializeField]
    float m_zOrder;

    [SerializeField]
    float m_pegScale = 0.35f;

    [SerializeField]
    float m_fPegYOffset = 3f;

    List<tk2dSprite> m_vPegs;
    float m_fDegreesPerSegment;

    public int index = -1;

    public float WedgeHeight { get { return m_wedgeHeight; } }
    public List<tk2dSprite> vPegs { get { return m_vPegs; } }
    public float DegreesPerSegment { get { return m_fDegreesPerSegment; } }
	public float DegreesInWedge;

    int m_iNumPegs;

    float m_fRotationAroundWheel;

    public int NumPegs { get { return m_iNumPegs; } }
    public float RotationAroundWheel { get { return m_fRotationAroundWheel; } }

    Animator m_animator;

	// Use this for initialization
	void Start () 
    {
        m_animator = GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update ()
    {
	}

    public void ShowWinAnimation()
    {
        // m_animator stays null until Start runs or when no Animator is attached, so the triggers
        // are skipped in those cases.
        if (m_animator != null)
        {
            m_animator.SetTrigger("WedgeWon");
        }
    }

    public void WinAnimationComplete()
    {
        if (m_animator != null)
        {
            m_animator.SetTrigger("WinAnimationComplete");
        }
    }

    /// <summary>
    /// The serialized m_peg is kept as the list's first entry, so the loop clones only numPegs - 1
    /// more; with numPegs 4 there are four pegs, and with 0 or 1 only the template remains.
    /// </summary>
    public void SetPegs(int numPegs, float degreesPerSegement)
    {
        m_iNumPegs = numPegs;
        m_fDegreesPerSegment = degreesPerSegement;
		// For example, 4 pegs at 15 degrees each give a 60 degree wedge.
		DegreesInWedge = m_iNumPegs * m_fDegreesPerSegment;
            ResetPegs();
        for (int i = 1; i < m_iNumPegs; i++)
        {
           tk2dSprite newSprite = (tk2dSprite)GameObject.Instantiate(m_peg);
           newSprite.transform.parent = this.transform;
            m_vPegs.Add(newSprite);
        }
    }

    public void RotateAround(Vector3 point, Vector3 axis, float angle)
    {
        // Only the latest angle is stored, while the transform's rotation builds up over repeated
        // calls.
        m_fRotationAroundWheel = angle;
        this.transform.RotateAround(point, axis, m_fRotationAroundWheel);
    }

    public void ChangeSprites(string backgroundSpriteName, string chipAwardText, Vector3 rotPoint)
    {
        if (m_backgroundSprite != null && backgroundSpriteName != null)
        {
            m_backgroundSprite.SetSprite(backgroundSpriteName);
        }
        if (m_wedgeText != null)
        {
            m_wedgeText.text = chipAwardText;
        }
        AlignAndScaleText(rotPoint);
    }

    void AlignAndScaleText(Vector3 rotPoint)
    {
        if(m_wedgeText != null && m_backgroundSprite != null)
        {
            float backgroundHeight = WedgeHeight;
            // A uniform factor taken from the height makes the background's bounds height equal
            // m_wedgeHeight without distorting it.
            float spriteYScale = backgroundHeight / m_backgroundSprite.GetBounds().size.y;
            m_backgroundSprite.scale = new Vector3(spriteYScale, spriteYScale, 1f);
            m_backgroundSprite.transform.SetPosX(rotPoint.x);
            // The bounds are read after scaling, so the sprite's centre sits half its scaled
            // height above rotPoint.y.
            m_backgroundSprite.transform.SetPosY(m_backgroundSprite.GetBounds().extents.y + rotPoint.y);
            m_backgroundSprite.transform.SetPosZ(m_zOrder);
            m_wedgeText.transform.SetLocalScaleX(spriteYScale);
            m_wedgeText.transform.SetLocalScaleY(spriteYScale);
            float adjustment = m_wedgeText.textContainer.height * spriteYScale * 0.5f;
            float backgroundHeightMinusAdjustment = m_backgroundSprite.GetBounds().size.y - adjustment;
            m_wedgeText.transform.SetPosX(rotPoint.x);
            // The text is centred between the adjustment and the background's top; with height 320
            // and adjustment 20 it lands at rotPoint.y + 20 + 150.
            m_wedgeText.transform.SetPosY(adjustment + rotPoint.y + (backgroundHeightMinusAdjustment * 0.5f));
            m_wedgeText.transform.SetPosZ(m_zOrder - 5f);

            // Pegs start half the wedge's span past straight up and step down; 4 pegs at 15
            // degrees sit at 120, 105, 90 and 75 degrees.
            float startDegrees =(m_iNumPegs * m_fDegreesPerSegment) * 0.5f + 90f;

            for (int i = 0; i < m_vPegs.Count; i++)
            {
                tk2dSprite currentPeg = m_vPegs[i];
                // Moving to the origin first means the axis setters below start from a known
                // position.
                currentPeg.transform.position = new Vector3(0f, 0f, 0f);
                currentPeg.scale = new Vector3(m_pegScale, m_pegScale, 1f);
                currentPeg.transform.SetPosX(m_backgroundSprite.transform.position.x + Mathf.Cos(startDegrees * Mathf.Deg2Rad) * backgroundHeight);
                // The arc's radius is the wedge height, and its centre is half a height below the
                // background's centre.
                currentPeg.transform.SetPosY(m_backgroundSprite.transform.position.y + Mathf.Sin(startDegrees * Mathf.Deg2Rad) * backgroundHeight - backgroundHeight * 0.5f + m_fPegYOffset);
                currentPeg.transform.SetPosZ(-25f);
                startDegrees -= m_fDegreesPerSegment;
            }
        }
    }

    tk2dSprite GetTK2DSprite(GameObject obj)
    {
        if (obj != null)
            return obj.GetComponent<tk2dSprite>();
        return null;
    }

    void ResetPegs()
    {
        if (m_vPegs != null)
        {
            // The template is taken out before destruction so that the serialized peg survives; it
            // is added back below.
            m_vPegs.Remove(m_peg);
            foreach (tk2dSprite sprite in m_vPegs)
            {
                sprite.transform.parent = null;
                sprite.enabled = false;
                Destroy(sprite.gameObject);
            }
            m_vPegs.Clear();
            m_vPegs = null;
        }
        m_vPegs = new List<tk2dSprite>();
        m_vPegs.Add(m_peg);
    }
}
