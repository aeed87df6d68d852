/*
 * Two statistics target kinds, numbered 0 and 1.
 */
using UnityEngine;

public enum StatisticsTypes
{
	KONGREGATE = 0,
	FACEBOOK = 1
};
