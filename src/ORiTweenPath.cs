/*
 * Evaluates a Catmull-Rom spline through the world positions of the control points. Each call
 * copies those positions into an array, pads it with one extra point at each end, and interpolates
 * on the padded array, so moving a control point changes the curve on the next call. PathLength
 * sums short straight steps along the same spline.
 */
using UnityEngine;

public class ORiTweenPath : ORSegmentedPath
{

    /// <summary>
    /// Needs at least two points, because the end padding reads the second point in from each side,
    /// and both callers guard for this. Points A, B, C become A+(A-B), A, B, C, C+(C-B), mirroring
    /// each end's neighbour.
    /// </summary>
    static Vector3[] PathControlPointGenerator(Vector3[] path)
    {
        //take existing path, make a new one that has an extra entry at the start and end
        //so that an interpolation for a circle path wouldn't be cut off

        Vector3[] vector3s;
        int offset = 2;

        //create and store path points:
        vector3s = new Vector3[path.Length + offset];
        System.Array.Copy(path, 0, vector3s, 1, path.Length);

        //populate start and end control points:
        vector3s[0] = vector3s[1] + (vector3s[1] - vector3s[2]);
        vector3s[vector3s.Length - 1] = vector3s[vector3s.Length - 2] + (vector3s[vector3s.Length - 2] - vector3s[vector3s.Length - 3]);

        //is this a closed, continuous loop? yes? well then so let's make a continuous Catmull-Rom spline!
        if (vector3s[1] == vector3s[vector3s.Length - 2])
        {
            Vector3[] tmpLoopSpline = new Vector3[vector3s.Length];
            System.Array.Copy(vector3s, tmpLoopSpline, vector3s.Length);
            // When the first point equals the last, the padding uses the real neighbours across
            // the seam, so the curve leaves and rejoins the start smoothly.
            tmpLoopSpline[0] = tmpLoopSpline[tmpLoopSpline.Length - 3];
            tmpLoopSpline[tmpLoopSpline.Length - 1] = tmpLoopSpline[2];
            vector3s = new Vector3[tmpLoopSpline.Length];
            System.Array.Copy(tmpLoopSpline, vector3s, tmpLoopSpline.Length);
        }


        return (vector3s);
    }


    static Vector3 Interp(Vector3[] pts, float t)
    {
        int numSections = pts.Length - 3;
        // Clamping keeps t = 1 in the last section with u = 1 instead of reading past the array.
        // Example: 3 real points give 2 sections, and t = 0.75 gives section 1 with u = 0.5,
        // between the second and third points.
        int currPt = Mathf.Min(Mathf.FloorToInt(t * (float)numSections), numSections - 1);
        float u = t * (float)numSections - (float)currPt;

        Vector3 a = pts[currPt];
        Vector3 b = pts[currPt + 1];
        Vector3 c = pts[currPt + 2];
        Vector3 d = pts[currPt + 3];

        //very helpful for understanding the math: http://www.cs.cmu.edu/~462/projects/assn2/assn2/catmullRom.pdf
        return .5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b);


    }

    public override float PathLength()
    {

        int nControlPoints = controlPoints.Count;

        if (nControlPoints < 2)
            return 0;

        //fill up nodes array
        Vector3[] pathPts = new Vector3[nControlPoints];

        for (int k = 0; k < nControlPoints; k++)
        {
            pathPts[k] = controlPoints[k].transform.position;
        }


        float pathLength = 0f;

        Vector3[] path = PathControlPointGenerator(pathPts);

        Vector3 last = Interp(path, 0);

        // Uses twenty straight steps per control point; a sum of chords is never longer than the
        // curve, so more steps bring it closer.
        int SmoothAmount = pathPts.Length * 20;
        for (int i = 1; i <= SmoothAmount; i++)
        {
            float pm = (float)i / (float)SmoothAmount;

            Vector3 currPt = Interp(path, pm);
            pathLength += Vector3.Distance(last, currPt);
            last = currPt;

        }

        return pathLength;

    }

    public override Vector3 PointOnPath(float pct)
    {
        int nControlPoints = controlPoints.Count;

        if (nControlPoints == 0)
        {
            return Vector3.zero;
        }
        else if (nControlPoints == 1)
        {
            return controlPoints[0].transform.position;
        }

        //fill up nodes array
        Vector3[] pathPts = new Vector3[nControlPoints];

        for (int k = 0; k < nControlPoints; k++)
        {
            pathPts[k] = controlPoints[k].transform.position;
        }

        Vector3[] path = PathControlPointGenerator(pathPts);

        return Interp(path, pct);
    }

}
