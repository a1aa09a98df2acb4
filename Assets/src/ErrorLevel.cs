/*
 * Error-level flags; ErrorLevel_All, 0x3, sets both the Message and Error bits.
 */
using UnityEngine;

public enum ErrorLevel : int
{
	ErrorLevel_Message = 1 << 0,
	
	ErrorLevel_Error = 1 << 1,
	
	ErrorLevel_All = 0x3
}
