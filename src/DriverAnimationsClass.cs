/*
 * Serializable pair of a driver animation type and a number.
 */
using System;
using UnityEngine;

[Serializable]
public class DriverAnimationsClass
{
	public DriverAnimations type;
	public int number;
}
