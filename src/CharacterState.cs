/*
 * Enumerates character states, with Invalid first as the default value, plus an empty marker
 * class.
 */
using UnityEngine;

public enum CharacterState
{
    Invalid,
    Idle,
    Run,
    Jump,
    Fly,
    FlyLand,
    GrabLand,
    GrabSwing,
	Yey
}

internal class CharacterMarker
{
}
