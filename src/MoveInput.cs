using UnityEngine;

/// <summary>
/// Jagged array fields are skipped by Unity serialization, so input is runtime-only.
/// </summary>
public class MoveInput : object {

    //make enum public so it doesnt seem deprecated
    //interfaces have c style enum
    public enum INPUT{
        ATKLIGHT, ATKHEAVY, SPECIAL, DASH
    }

    //multidimensional arrays can't be serialized
    public INPUT[][] input;

}
