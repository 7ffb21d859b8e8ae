/*
 * Computes points on a sine or cosine curve in the plane of the object's right and up axes. A 0..1
 * fraction picks a horizontal distance between Start and End, and the chosen function of that
 * distance gives the height. Nothing is cached, so property changes take effect on the next call.
 */
using UnityEngine;

public class ORWavePath : ORPath
{


    [SerializeField]
    private ORWaveFunction m_waveFunction;

    [SerializeField]
    private float m_start = -9.424778f;
    [SerializeField]
    private float m_end = 9.424778f;


    [SerializeField]
    private float m_yScaleFactor = 1;
    [SerializeField]
    private float m_xScaleFactor = 1;
    [SerializeField]
    private float m_yOffset;
    [SerializeField]
    private float m_xOffset = 0;

    public ORWaveFunction WaveFunction
    {
        get
        {
            return m_waveFunction;
        }
        set
        {
            m_waveFunction = value;
        }
    }

    public float Start
    {
        get
        {
            return m_start;
        }
        set
        {
            m_start = value;
        }
    }

    public float End
    {
        get
        {
            return m_end;
        }
        set
        {
            m_end = value;
        }
    }

    /// <summary>
    /// XScale reads and writes m_yScaleFactor, the height multiplier, while YScale maps to
    /// m_xScaleFactor, the multiplier applied to the input before the function.
    /// </summary>
    public float XScale
    {
        get
        {
            return m_yScaleFactor;
        }
        set
        {
            m_yScaleFactor = value;
        }
    }

    public float YScale
    {
        get
        {
            return m_xScaleFactor;
        }
        set
        {
            m_xScaleFactor = value;
        }
    }

    /// <summary>
    /// YOffset maps to m_xOffset, which shifts the input inside the function; XOffset maps to
    /// m_yOffset, which is added to the height afterwards.
    /// </summary>
    public float YOffset
    {
        get
        {
            return m_xOffset;
        }
        set
        {
            m_xOffset = value;
        }
    }

    public float XOffset
    {
        get
        {
            return m_yOffset;
        }
        set
        {
            m_yOffset = value;
        }
    }



    public override Vector3 PointOnPath(float pct)
    {

        float match = m_start + ((m_end - m_start) * pct);
        float yeq = m_xScaleFactor * match + m_xOffset;
        float yPos = m_yScaleFactor;

        if (m_waveFunction == ORWaveFunction.Cos)
        {
            yPos *= Mathf.Cos(yeq);
        }
        else if (m_waveFunction == ORWaveFunction.Sin)
        {

            yPos *= Mathf.Sin(yeq);
        }

        // Example with the default settings and Cos: pct 0.5 gives match 0 and cos 0 = 1, so the
        // point lies one unit along up from the object.
        return transform.position + transform.up * (yPos + m_yOffset) + transform.right * match;
    }

}
