/*
 * Byte-backed UI layer kinds, where Cover takes the implicit value 3.
 */
using UnityEngine;

public enum YJUIType : byte
{
	Hud = 1,
	Normal = 2,
	Cover,
	Overlay = 4,
}
