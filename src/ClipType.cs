/// <summary>
/// Chooses the route by which a clip reaches an audio source.
/// </summary>
public enum ClipType
{
	AudioClip, //assign directly to the source via audio.clip
	ClipFromSoundManager, //access via SoundManager and assign the clip to audio source
	ClipFromGroup //Play clip in the group that will be referenced
}
