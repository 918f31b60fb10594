/// <summary>
/// Camera modes, with Normal at zero and so the default value.
/// </summary>
public enum CamMode
{
    Normal,
    FixedTarget,
    TouchControl,
    Acceleration,
    PlaneChange,
    StopCam,
    ZoomInPlay,
}
