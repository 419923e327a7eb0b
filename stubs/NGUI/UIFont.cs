// Stand-in for NGUI's UIFont: a bitmap font asset (no glyphs; only referenced by labels).
using UnityEngine;

public class UIFont : MonoBehaviour
{
}
