/*
 * Builds and lays out one wedge of a spin wheel: a background sprite, a text label and a fan of
 * peg sprites. SetPegs must run first, because it creates the peg list that ChangeSprites later
 * positions through AlignAndScaleText. ChangeSprites swaps the background art and rewrites the
 * label so its characters stack vertically. It then places the background, text and pegs above the
 * given rotation point. RotateAround turns the whole wedge about a point and dims it unless its
 * angle is below 1 or at least 360.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class BlackjackSpinWheelWedgeMediator : MonoBehaviour
{  
    [SerializeField]
    private tk2dSprite m_backgroundSprite;

    [SerializeField]
    private TextMeshPro m_textSprite;

    [SerializeField]
    float m_wedgeHeight = 320;         //or radius of the wheel

    [SerializeField]
    float m_pegScale = .35f;

    [SerializeField]
    float m_zOrder = -1;

    [SerializeField]
    private tk2dSprite m_peg;
    /// <summary>
    /// The serialized m_peg template is always element 0 and the rest are clones, so after SetPegs
    /// the list holds NumPegs sprites when NumPegs is at least 1.
    /// </summary>
    private List<tk2dSprite> m_vPegs;

    [SerializeField]
    float m_fPegYOffset = 3.0f;

    float m_fDegreesPerSegment;
    public float DegreesInWedge;

    int m_iNumPegs;

    float m_fRotationAroundWheel;

    #region Public Accessors
    public float WedgeHeight
    {
        get { return m_wedgeHeight; }
    }
    public List<tk2dSprite> vPegs
    {
        get{ return m_vPegs;}
    }
    public float DegreesPerSegment
    {
        get{ return m_fDegreesPerSegment;}
    }
    public int NumPegs
    {
        get{ return m_iNumPegs; }
    }
    public float RotationAroundWheel 
    {
        get{ return m_fRotationAroundWheel;}
    }
    #endregion
    public int index = -1;

    public void SetPegs(int numPegs, float degreesPerSegement)
    {
        m_iNumPegs = numPegs;
        m_fDegreesPerSegment = degreesPerSegement;

        // Angular width of the wedge, e.g. 4 pegs at 7.5 degrees each span 30 degrees.
        DegreesInWedge = m_iNumPegs * m_fDegreesPerSegment;
        
        ResetPegs();

        // Starts at 1 because the template peg already fills the first slot; each clone is
        // parented to the wedge and pushed to m_zOrder.
        for ( int i = 1; i < m_iNumPegs; i++)
        {
            tk2dSprite peg = GameObject.Instantiate(m_peg);
            peg.transform.parent = transform;
            peg.transform.SetPosZ(m_zOrder);
            m_vPegs.Add(peg);
        }
    }

    public void RotateAround(Vector3 point, Vector3 axis, float angle)
    {
        // Only the angle of this call is stored, while transform.RotateAround turns relative to
        // the wedge's current orientation.
        m_fRotationAroundWheel  = angle;

        // Full brightness applies only at the starting slot: angles below 1, or 360 and above.
        if (m_fRotationAroundWheel < 1 || m_fRotationAroundWheel >= 360)
        {
            SetPrimaryWedge(true);
        }
        else
        {
            SetPrimaryWedge(false);
        }

        transform.RotateAround(point, axis, m_fRotationAroundWheel);
    }

    public void SetPrimaryWedge(bool primary)
    {
        if (primary)
        {
            m_backgroundSprite.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            m_textSprite.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
           
        }
        else
        {
            // Non-primary wedges tint both background and label to 40 percent grey and keep full
            // alpha.
            m_backgroundSprite.color = new Color(0.4f, 0.4f, 0.4f, 1.0f);
            m_textSprite.color = new Color(0.4f, 0.4f, 0.4f, 1.0f);
        }
    }

    public void ChangeSprites(string backgroundSpriteName, string textSpriteName, Vector3 rotPoint)
    {
        if (m_backgroundSprite != null && backgroundSpriteName != null)
        {
            // The background changes only when the tk2d lookup for the name gives a non-zero id;
            // otherwise the current sprite stays.
            if (m_backgroundSprite.GetSpriteIdByName(backgroundSpriteName) != 0)
                m_backgroundSprite.SetSprite(backgroundSpriteName);
        }

        if (m_textSprite != null && textSpriteName != null)
        {
            string tmpText;
            // Names carrying the spin_3slice_ prefix show only the part after the prefix.
            if (textSpriteName.Contains("spin_3slice_"))
                tmpText = textSpriteName.Substring("spin_3slice_".Length);
            else
                tmpText = m_textSprite.text = textSpriteName;
            // Inserts a line break after every character so the label reads top to bottom, e.g.
            // "ABC" becomes A, B and C on three lines; i is bumped past each inserted break.
            for (int i = 1; i < tmpText.Length; i++)
            {
                if (tmpText.LastIndexOf("\n") == i)
                    continue;
                tmpText = tmpText.Insert(i, "\n");
                i++;
            }
            m_textSprite.text = tmpText;
        }

        AlignAndScaleText(rotPoint);
    }

    void AlignAndScaleText( Vector3 rotPoint)
    {
        if (m_textSprite != null && m_backgroundSprite != null)
        {
            float factor = m_wedgeHeight / m_backgroundSprite.GetBounds().size.y;
            m_backgroundSprite.transform.SetPosX(rotPoint.x);
            // Puts the background's centre half its height above rotPoint, so its bottom edge sits
            // on the rotation point.
            m_backgroundSprite.transform.SetPosY(m_backgroundSprite.GetBounds().extents.y + rotPoint.y);
            m_backgroundSprite.transform.SetPosZ(m_zOrder);
            float extraSpace = m_backgroundSprite.GetBounds().size.y - m_textSprite.bounds.size.y;
            m_textSprite.transform.SetPosX(rotPoint.x);
            // Sets the label's bottom two thirds of the spare height above rotPoint. For example,
            // a 300-high background and a 120-high label leave 180 spare, so the label spans 120
            // to 240 above it.
            m_textSprite.transform.SetPosY(m_textSprite.bounds.extents.y + rotPoint.y + extraSpace - extraSpace/3.0f );
            m_textSprite.transform.SetPosZ(m_zOrder);
            // First peg angle: e.g. 3 pegs at 10 degrees start at 105 and step down to 95 and 85,
            // fanning evenly about straight up.
            float newAngle = m_iNumPegs * m_fDegreesPerSegment / 2.0f + 90.0f ; //the middle of the wedge
            float newRadius = m_wedgeHeight;

            for ( int i = 0; i < m_vPegs.Count; i++)
            {
                tk2dSprite peg = m_vPegs[i];
                peg.transform.position = new Vector3(0,0,0);
                peg.scale = new Vector3(m_pegScale, m_pegScale, 1);

                // Each peg sits on a circle of radius m_wedgeHeight around the background's
                // centre, lowered by half the radius and raised by m_fPegYOffset.
                peg.transform.SetPosX(m_backgroundSprite.transform.position.x +Mathf.Cos(newAngle * Mathf.Deg2Rad) * newRadius);
                peg.transform.SetPosY(m_backgroundSprite.transform.position.y + Mathf.Sin(newAngle * Mathf.Deg2Rad) * newRadius - (newRadius / 2.0f) + m_fPegYOffset);
                newAngle -= m_fDegreesPerSegment;
            }
        }
    }

    tk2dSprite GetTK2DSprite(GameObject obj)
    {
        // Returns null for a null object instead of calling GetComponent.
        if ( obj != null)
        {
            return obj.GetComponent<tk2dSprite>();
        }
        return null;
    }

    /// <summary>
    /// Tears down earlier pegs before SetPegs adds new ones. The template is taken out of the list
    /// first so only clones are destroyed, and a fresh list is seeded with the template.
    /// </summary>
    void ResetPegs()
    {
        if ( m_vPegs != null)
        {
            m_vPegs.Remove(m_peg);
            foreach ( tk2dSprite peg in m_vPegs)
            {
                peg.transform.parent = null;
                peg.enabled = false;
                Destroy(peg.gameObject);
            }
            m_vPegs.Clear();
            m_vPegs = null;
        }
        m_vPegs = new System.Collections.Generic.List<tk2dSprite>();
        m_vPegs.Add(m_peg);
    }
}
