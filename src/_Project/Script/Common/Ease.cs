/*
 * The enum names easing curves: Linear, then ten families from Quad to Bounce, each with In, Out,
 * InOut and OutIn variants in that order.
 */
using UnityEngine;

/// <summary>
/// The values are implicit, 0 to 40, so inserting a member shifts every later number and any stored
/// integer.
/// </summary>
public enum Ease
{
	Linear,

	EaseInQuad,
	EaseOutQuad,
	EaseInOutQuad,
	EaseOutInQuad,

	EaseInCubic,
	EaseOutCubic,
	EaseInOutCubic,
	EaseOutInCubic,

	EaseInQuart,
	EaseOutQuart,
	EaseInOutQuart,
	EaseOutInQuart,

	EaseInQuint,
	EaseOutQuint,
	EaseInOutQuint,
	EaseOutInQuint,

	EaseInSine,
	EaseOutSine,
	EaseInOutSine,
	EaseOutInSine,

	EaseInExpo,
	EaseOutExpo,
	EaseInOutExpo,
	EaseOutInExpo,

	EaseInCirc,
	EaseOutCirc,
	EaseInOutCirc,
	EaseOutInCirc,

	EaseInElastic,
	EaseOutElastic,
	EaseInOutElastic,
	EaseOutInElastic,

	EaseInBack,
	EaseOutBack,
	EaseInOutBack,
	EaseOutInBack,

	EaseInBounce,
	EaseOutBounce,
	EaseInOutBounce,
	EaseOutInBounce,
}
