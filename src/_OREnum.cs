/*
 * Settings for path following and oscillation, such as look target, speed or duration, direction,
 * wrapping, axis and update loop, plus a callback that delivers a path as a list of points.
 */
using System.Collections.Generic;
using UnityEngine;

public enum ORLookMode
{
    None,
    OrientToPath,
    Path,
    Point,
    Target,
}

public enum ORMovementMode
{
    Velocity,
    Duration,
}

/// <summary>
/// Normal is 1 and Reverse -1, sign opposites.
/// </summary>
public enum ORNavigationDirection
{
    Normal = 1,
    Reverse = -1,
}

public enum ORNavigationWrapMode
{
    Once,
    Loop,
    PingPong,
}

public enum OROscillatorAxis
{
    Custom,
    Forward,
    Right,
    Up,
}

public enum ORPointType
{
    Vector3,
    Transform,
    Self,
}

public enum ORUpdateMode
{
    Update,
    LateUpdate,
    FixedUpdate,
}

public enum ORWaveFunction
{
    Cos,
    Sin,
}

public delegate void SetPathCallback(List<Vector3> path);
