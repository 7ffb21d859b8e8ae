/// <summary>
/// Shared option sets for layout direction, game and item progress, tile and tower classification,
/// config and string table keys, and the engine events that can start audio.
/// </summary>
public enum _Orientation { Right, Left, Up, Down }
public enum _OrientationD { TopLeft, TopRight, BottomLeft, BottomRight }
public enum _ListState { Unassigned, Open, Close }
public enum _GameState { Idle, Started, Ended, Story }
public enum _GameMode { Classic, EAG, Boss }
public enum _Difficulty { Easy, Hard }
public enum _ItemState { Unavailable, Available, Unlocked }
// Classification of Towers
public enum _TowerClass { Arrow, Magic, Cannon, Barrack }
public enum _TileStatus { NoPlatform, Available, Unavailable, Blocked }
/// <summary>
/// The tutorial stage, counted from 0: Level3 is the stage at which the world map first points the
/// player at the technic screen.
/// </summary>
public enum _TutorialLevel { Level1, Level2, Level3 }

// Various Modes and Methods
public enum _ModifierType { value, percentage }
/// <summary>
/// RUN_TIMES, SAVE_TIME and EDIT_TEXT1 are pinned to 1, 2 and 3, and later keys count on from
/// there, so WINDOW_RECT is 6 and Max is 7, one past the last key.
/// </summary>
public enum EGameConfig {
	RUN_TIMES=1, 
	SAVE_TIME=2,
	EDIT_TEXT1=3, EDIT_TEXT2, 
	IS_TICK, 
	WINDOW_RECT,
	Max
}
/// <summary>
/// Keys start at 1, so String_Tips is 7 and Max is 8; no key has value 0.
/// </summary>
public enum EStringTable {
	String_Hello=1,
	String_Quit, String_Attack, String_Start, String_Chinese, String_English, String_Tips,
	Max
}
/// <summary>
/// Audio source event.
/// </summary>

public enum AudioSourceStandardEvent
{
    OnStart,
    OnVisible,
    OnInvisible,

    OnCollisionEnter,
    OnCollisionExit,

    OnTriggerEnter,
    OnTriggerExit,

    OnMouseEnter,
    OnMouseClick,

    OnEnable,
    OnDisable,
    
    OnCollisionEnter2D,
    OnCollisionExit2D,

    OnTriggerEnter2D,
    OnTriggerExit2D,
    
    OnParticleCollision
}

internal class Placeholder
{
}
