/*
 * Holds a single process-wide static flag, IsTitle, that any code can read or set.
 */
using UnityEngine;

public class TestStatic
{
	public static bool	IsTitle
	{
		get; set;
	}
}
