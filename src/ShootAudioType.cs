/// <summary>
/// How a weapon's shot sound plays: Continuous plays only the loop while attacking;
/// StartContinuousStop also plays a start clip before the loop and a stop clip when the target is
/// lost.
/// </summary>
public enum ShootAudioType
{
    Continuous,
    StartContinuousStop
}
