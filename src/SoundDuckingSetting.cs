/// <summary>
/// Picks which channels get ducked: none, only effects, only music, or both.
/// </summary>
public enum SoundDuckingSetting
{
	DoNotDuck,
	OnlyDuckSFX,
	OnlyDuckMusic,
	DuckAll
}
