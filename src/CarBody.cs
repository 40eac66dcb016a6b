/*
 * Serializable groups of scene references: where the driver's hands sit on the wheel and shifter,
 * and the body, window, clip and rim renderers.
 */
using System;
using UnityEngine;

[Serializable]
public class WheelPositionsForDriver
{
	public Transform leftHandOnWheel;
	public Transform rightHandOnWheel;
	public Transform manualShiftHand;
}

[Serializable]
public class Visual
{
	public Renderer bodyRenderer;
	public Renderer windowsRenderer;
	public Renderer[] clipsRenderer;
	public Renderer[] rimsRenderer;
}
