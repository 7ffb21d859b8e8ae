/*
 * Builds a closed star path around the object's up axis, alternating outer control points at the
 * radius with inner points at radius times the inner ratio, then repeating the first point to
 * close the loop. Setting the arm count or the radius rebuilds every point and recaches the length
 * that PathLength returns.
 */
using UnityEngine;

public class ORStarPath : ORPolygonPath
{

    [SerializeField]
    float m_pathLength = 0;
    [SerializeField]
    private int m_nArms = 3;
    [SerializeField]
    private float m_radius = 1;
    [SerializeField]
    private float m_innerRadiusRatio = 0.5f;

    public int NumberOfArms
    {
        get
        {
            return m_nArms;
        }
        set
        {
            m_nArms = value;
            // Clamped to 3..10, so 12 becomes 10 and 1 becomes 3.
            if (m_nArms < 3)
            {
                m_nArms = 3;
            }
            else if (m_nArms > 10)
            {
                m_nArms = 10;
            }

            generatePointsForPolygon(m_nArms, m_radius);
        }
    }

    public float Radius
    {
        get
        {
            return m_radius;
        }
        set
        {
            m_radius = value;
            generatePointsForPolygon(m_nArms, m_radius);
        }
    }

    public float InnerRadiusRatio
    {
        get
        {
            return m_innerRadiusRatio;
        }
        set
        {
            m_innerRadiusRatio = value;
        }
    }



    protected void generatePointsForPolygon(int arms)
    {
        generatePointsForPolygon(arms, 1);
    }


    protected void generatePointsForPolygon(int arms, float radius)
    {
        if (arms < 2)
        {
            return;
        }
        RemovePoints();

        // With 3 arms the outer points sit at 0, 120 and 240 degrees, and the inner points sit
        // halfway between them at 60, 180 and 300.
        float angle = 360.0f / arms;
        float angleIn = 0;

        //create a polygon with points at angles from each other with distance radius;
        Vector3 newPoint = Vector3.zero;

        for (int i = 0; i < arms; i++)
        {

            AddPoint(new ORPoint(Quaternion.AngleAxis((angle * i), transform.up) * (transform.right * radius) + transform.position));

            angleIn = angle * i + angle / 2;
            newPoint = Quaternion.AngleAxis(angleIn, transform.up) * (transform.right * radius * m_innerRadiusRatio);
            newPoint += transform.position;
            AddPoint(new ORPoint(newPoint));

        }
        AddPoint(new ORPoint(controlPoints[0].wPosition));

        // All edges of the star are equal, so the first edge times 2 * arms is the perimeter:
        // radius 1, ratio 0.5 and 3 arms give 0.866 * 6 = 5.196.
        m_pathLength = ((controlPoints[1].wPosition - controlPoints[0].wPosition).magnitude * arms * 2);
    }


    public override float PathLength()
    {
        return m_pathLength;
    }

}
