/// <summary>
/// Playback commands for an audio source; None is value 0 and requests nothing.
/// </summary>
public enum AudioSourceAction
{
	None,
	Play,
	PlayLoop,
	PlayCapped,
	Stop
}
