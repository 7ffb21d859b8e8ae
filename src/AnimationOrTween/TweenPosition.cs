/*
 * Option sets for tweens that respond to UI notifications, plus a byte-sized lock level for
 * anti-cheat data. Trigger picks the notification that starts a tween, Direction which way it
 * plays, and the two conditions what happens to the target object before and after playing. No
 * logic lives here.
 */
using System;
using UnityEngine;

namespace AnimationOrTween
{
/// <summary>
/// Event trigger condition.
/// </summary>

public enum Trigger
{
    /// <summary>
    /// Hover, press, activate and select each come as a plain event plus True and False forms, one
    /// for each state of a two-state notification.
    /// </summary>
    OnClick,
    OnHover,
    OnPress,
    OnHoverTrue,
    OnHoverFalse,
    OnPressTrue,
    OnPressFalse,
    OnActivate,
    OnActivateTrue,
    OnActivateFalse,
    OnDoubleClick,
    OnSelect,
    OnSelectTrue,
    OnSelectFalse,
}

/// <summary>
/// Direction that the tweens will play in in response to notifications.
/// Specifying "Toggle" will result in the tweens playing forward when the notification is a 'true', and backwards when it's a 'false'.
/// </summary>

public enum Direction
{
    /// <summary>
    /// Forward and Reverse are 1 and -1, sign opposites, with Toggle at 0 between them.
    /// </summary>
    Reverse = -1,
    Toggle = 0,
    Forward = 1,
}

/// <summary>
/// Condition used when disabling the tweening object.
/// </summary>

public enum DisableCondition
{
    /// <summary>
    /// Object will be disabled if the 'Forward" direction was used, re-enabled if direction changes to "Reverse".
    /// </summary>

    DisableAfterReverse = -1,

    /// <summary>
    /// The object won't be disabled.
    /// </summary>

    DoNotDisable = 0,

    /// <summary>
    /// The object will be disabled if the tween ended after playing in "Reverse" direction.
    /// </summary>

    DisableAfterForward = 1,
}

/// <summary>
/// Condition used to determine whether to enable the target game object.
/// </summary>

public enum EnableCondition
{
    /// <summary>
    /// DoNothing is 0, so a field left at its default enables nothing.
    /// </summary>
    DoNothing,
    EnableThenPlay,
}
}
namespace CodeStage.AntiCheat.ObscuredTypes
{
	/// <summary>
	/// Stored in a single byte; values run 0 to 2, from no device dependence to the strictest.
	/// </summary>
	public enum DeviceLockLevel : byte
	{
		/// <summary>
		/// Data (de)obfuscation won't depend on any device info.
		/// </summary>
		None = 0,

		/// <summary>
		/// You will be able to open the data if it was obfuscated on other same device.
		/// This value is usually good enough as there's no common ID on Android/iOS.
		/// </summary>
		Soft = 1,

		/// <summary>
		/// You will always need the same device to open obfuscated data.
		/// This value can be used on desktops and consoles or when you're using external device ID provider.
		/// </summary>
		Strict = 2
	}
}
