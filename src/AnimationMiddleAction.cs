/*
 * What FadeAnim runs in the middle and at the end of its clip: loading or reloading a scene.
 */
public delegate void AnimationMiddleAction();
